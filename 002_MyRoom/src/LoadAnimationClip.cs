using UnityEngine;

/// <summary>
/// Makes an animation clip from the bytes of a downloaded motion: one record in the master data
/// layout holding the clip's name, length in seconds, frame rate and whether it loops.
/// </summary>
public class LoadAnimationClip
{
	private AnimationClip clip;

	public void LoadMuscleClip(byte[] bytes)
	{
		FileDataInputStream dis = new FileDataInputStream(new ByteArrayInputStream(bytes, bytes.Length));
		dis.readHeader();
		dis.readInt();
		dis.seekElementAt(0);
		clip = new AnimationClip();
		clip.name = dis.readUtf8Len1();
		clip.length = dis.readFloat();
		clip.frameRate = dis.readFloat();
		clip.wrapMode = dis.readBool() ? WrapMode.Loop : WrapMode.Once;
	}

	/// <summary>
	/// The clip made, or null before a successful load.
	/// </summary>
	public AnimationClip GetClip()
	{
		return clip;
	}

	public void Close()
	{
		clip = null;
	}
}
