/// <summary>
/// Parses a master-data table of sample avatar looks into JobExampleAvatarElement records, each
/// pairing a job id with an AvatarDisplay. A record is read as a job byte and a sex byte, then
/// thirteen ints in this exact order: face, body colour, hair, hair colour, head, tops, bottoms,
/// right weapon, left weapon and four accessory ids. Find scans the lazily parsed array and returns
/// the first element with the given job, or null if there is none.
/// </summary>
public class JobExampleAvatarData : MasterData<JobExampleAvatarElement>
{
	protected override void Create (FileDataInputStream dis, short version, int element_count)
	{		
		JobExampleAvatarElement[] elements = this.elements = new JobExampleAvatarElement[element_count];
		
		for (int i = 0; i < element_count; ++i)
		{
			dis.seekElementAt (i);

			AvatarDisplay avatarDisplay = new AvatarDisplay();
			
			byte jobId = dis.readByte();
			avatarDisplay.sex_no = dis.readByte();
			avatarDisplay.face_id_org = dis.readInt();
			avatarDisplay.body_color_id_org = dis.readInt();
			avatarDisplay.hair_id_org = dis.readInt();
			avatarDisplay.hair_color_id_org = dis.readInt();
			avatarDisplay.head_id_org = dis.readInt();
			avatarDisplay.tops_id_org = dis.readInt();
			avatarDisplay.bottoms_id_org = dis.readInt();
			avatarDisplay.rightweapon_id_org = dis.readInt();
			avatarDisplay.leftweapon_id_org = dis.readInt();
			avatarDisplay.acce1_id_org = dis.readInt();
			avatarDisplay.acce2_id_org = dis.readInt();
			avatarDisplay.acce3_id_org = dis.readInt();
			avatarDisplay.acce4_id_org = dis.readInt();

			JobExampleAvatarElement element = elements[i] = new JobExampleAvatarElement (jobId, avatarDisplay);
		}
	}

    public JobExampleAvatarElement Find(byte jobId)
    {
        return this.Find((ele) => { return ele.jobId == jobId; });
    }
}

public class JobExampleAvatarElement
{
	private JobExampleAvatarElement(){
	}

	public JobExampleAvatarElement(byte jobId, AvatarDisplay avatarDisplay){
        this.jobId = jobId;
		this.avatarDisplay = avatarDisplay;
	}

    public byte jobId { get; private set; }
    public AvatarDisplay avatarDisplay { get; private set; }
}
