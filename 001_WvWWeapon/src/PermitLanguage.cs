/// <summary>
/// Caches whether the current locale is allowed by a language list. IsPermitLanguage asks
/// CommonUtilBase once and stores the answer. It returns that answer until Reset clears the cache,
/// and then the next read asks again.
/// </summary>
public class PermitLanguage
{
	private string permitLanguage;

	private bool isCheckedPermitLanguage;

	private bool isPermitLanguage;

	public bool IsPermitLanguage
	{
		get
		{
			if (this.isCheckedPermitLanguage)
			{
				return this.isPermitLanguage;
			}
			this.isPermitLanguage = CommonUtilBase.CheckPermitLocale(this.permitLanguage);
			this.isCheckedPermitLanguage = true;
			return this.isPermitLanguage;
		}
	}

	public PermitLanguage(string language)
	{
		this.permitLanguage = language;
		this.isCheckedPermitLanguage = false;
		this.isPermitLanguage = false;
	}

	public void Reset()
	{
		this.isCheckedPermitLanguage = false;
		this.isPermitLanguage = false;
	}
}
