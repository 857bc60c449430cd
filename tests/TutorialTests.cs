using Xunit;

/// <summary>
/// Tutorial: which field logins start the tutorial flow, as NetManager's map login asks it.
/// </summary>
[Collection("Engine")]
public class TutorialTests
{
	static ConstElement Row(string name, string value)
	{
		var row = new ConstElement { const_name = name };
		row.value[0] = value;
		return row;
	}

	// Job 14: the login to a field starts the tutorial flow only where the constant table names
	// that field as one of the tutorial's; a row that is not a number matches no field.
	[Fact]
	public void TutorialFlowStartsOnlyOnTheFieldsTheConstantTableNames()
	{
		ConstData consts = GlobalResources.GLOBAL_RESOURCES.constData;
		ConstElement[] shipped = consts.elements;
		int shippedCount = consts.element_count;
		consts.elements = new[] { Row("tutorial_FieldNo_Grassland", "20100"), Row("tutorial_FieldNo_Mine", "x"), Row("tutorial_FieldNo_Revere", "10002") };
		consts.element_count = consts.elements.Length;
		try
		{
			Assert.True(TutorialFlowManager.IsGeneratable(20100));
			Assert.True(TutorialFlowManager.IsGeneratable(10002));
			Assert.False(TutorialFlowManager.IsGeneratable(20002));
			Assert.False(TutorialFlowManager.IsGeneratable(1));
		}
		finally
		{
			consts.elements = shipped;
			consts.element_count = shippedCount;
		}
	}
}
