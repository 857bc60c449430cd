using System;
using System.Collections.Generic;

/// <summary>
/// The jobs, one a record, read by seekElementAt, and the job tree they make: every job above the
/// first names the job it comes from.
/// </summary>
public class JobData
{
	public int element_count;
	public JobElement[] elements;

	/// <summary>
	/// Avatar data of the jobs, kept as read.
	/// </summary>
	public byte[] jobAvatarDatBin;

	public JobData()
	{
		element_count = 0;
		elements = null;
	}

	public static JobData Instance()
	{
		return GlobalResources.GLOBAL_RESOURCES.jobData;
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		return create(bais);
	}

	public bool create(InputStream ist)
	{
		Dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new JobElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			JobElement element = elements[i] = new JobElement();
			element.id = dis.readInt();
			element.name = dis.readUtf8Len1();
			element.shortname = dis.readUtf8Len1();
			element.descript = dis.readUtf8Len1();
			element.jobRank = dis.readInt();
			element.formerJobId = dis.readInt();
			element.is_skill_complete = dis.readBool();
			element.defAttackSkillNo = dis.readInt();
			element.weaponCategory = dis.readInt();
		}
		return true;
	}

	public void SetJobAvatarDatBin(byte[] bytes)
	{
		jobAvatarDatBin = bytes;
	}

	public JobElement FindByJobID(int id)
	{
		return elements == null ? null : Array.Find(elements, element => element.id == id);
	}

	/// <summary>
	/// Short name of a job, or an empty text for an unknown job.
	/// </summary>
	public string GetShortName(int id)
	{
		JobElement element = FindByJobID(id);
		return element == null ? string.Empty : element.shortname;
	}

	public string GetFullName(int id)
	{
		JobElement element = FindByJobID(id);
		return element == null ? string.Empty : element.name;
	}

	public int GetElementCount()
	{
		return element_count;
	}

	public int GetJobIndex(int id)
	{
		return elements == null ? -1 : Array.FindIndex(elements, element => element.id == id);
	}

	public JobElement FindByIndex(int index)
	{
		return elements[index];
	}

	/// <summary>
	/// The first jobs; withSkillIncomplete false leaves out those whose skills are not complete.
	/// </summary>
	public JobElement[] GetFirstJobElements(bool withSkillIncomplete)
	{
		return FindAll(element => element.jobRank == 1 && (withSkillIncomplete || element.is_skill_complete));
	}

	/// <summary>
	/// The first job of a job's line (the job itself, or the one it came from) and the second jobs
	/// that come from it, as the second job change lists them.
	/// </summary>
	public JobElement[] GetSecondJobElements(int jobId)
	{
		JobElement job = FindByJobID(jobId);
		int firstJobId = job != null && job.jobRank == 2 ? job.formerJobId : jobId;
		return FindAll(element => element.id == firstJobId || (element.jobRank == 2 && element.formerJobId == firstJobId));
	}

	public JobElement[] GetThirdJobElements(int jobId)
	{
		return FindAll(element => element.jobRank == 3 && element.formerJobId == jobId);
	}

	/// <summary>
	/// The jobs that come from a job.
	/// </summary>
	public JobElement[] FindElementsByFormer(int jobId)
	{
		return FindAll(element => element.formerJobId == jobId);
	}

	public bool isUpperJob(int id)
	{
		JobElement element = FindByJobID(id);
		return element != null && element.jobRank >= 2;
	}

	/// <summary>
	/// Whether other jobs come from this one.
	/// </summary>
	public bool CheckJobTree(int id)
	{
		return FindElementsByFormer(id).Length > 0;
	}

	private JobElement[] FindAll(Predicate<JobElement> match)
	{
		return elements == null ? new JobElement[0] : Array.FindAll(elements, match);
	}

	public void Dispose()
	{
		elements = null;
		element_count = 0;
	}
}
