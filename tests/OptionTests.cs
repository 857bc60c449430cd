using UnityEngine;
using Xunit;

/// <summary>
/// The pad config behind the option screen: a pressed button is assigned to a function, the
/// function that had it takes the old one, and the game then reads the function on that button.
/// </summary>
[Collection("Engine")]
public class OptionTests
{
	[Fact]
	public void AssignedPadButtonSwapsWithItsOwnerAndDrivesTheFunction()
	{
		PadInput.SetDefaultWithSave();
		try
		{
			int jump = PadInput.Axes2ButtonID(PadInput.Axes.Jump);
			int step = PadInput.Axes2ButtonID(PadInput.Axes.Step);
			ControllerButtons pressed = ControllerButtons.NONE;
			ControllerAnalogTriggers trigger = ControllerAnalogTriggers.NONE;
			Assert.True(PadController.inst.ButtonID2Controller(step, ref pressed, ref trigger));

			PadInput.Axes changed = PadInput.Axes.None;
			ControllerButtons now = ControllerButtons.NONE;
			Assert.True(PadInput.ExchangeAxesMap(PadInput.Axes.Jump, pressed, trigger, ref changed, ref now));
			Assert.Equal(PadInput.Axes.Jump, changed);
			Assert.Equal(step, PadInput.Axes2ButtonID(PadInput.Axes.Jump));
			Assert.Equal(jump, PadInput.Axes2ButtonID(PadInput.Axes.Step));

			InputState.Held.Add(KeyCode.JoystickButton0 + step);
			Assert.True(PadInput.GetButton(PadInput.Axes.Jump));
			Assert.False(PadInput.GetButton(PadInput.Axes.Step));
			InputState.Held.Clear();

			// A function the pad config does not offer keeps no button.
			Assert.False(PadInput.ExchangeAxesMap(PadInput.Axes.Horizontal, pressed, trigger, ref changed, ref now));
		}
		finally
		{
			InputState.Held.Clear();
			PadInput.SetDefaultWithSave();
		}
	}

	[Fact]
	public void SoundSettingsSavedOnOneStartAreReadOnTheNext()
	{
		var saved = new SoundConfig();
		saved.Load();
		saved.isMuteBgm = true;
		saved.bgmVolume = 0.8f;
		saved.seVolume = 0.357f;
		saved.Save();
		try
		{
			var next = new SoundConfig();
			next.Load();
			Assert.True(next.isMuteBgm);
			Assert.False(next.isMuteSe);
			Assert.Equal(0.8f, next.bgmVolume, 3);
			// Volumes are kept as whole percent, so 0.357 comes back as 0.35.
			Assert.Equal(0.35f, next.seVolume, 3);
		}
		finally
		{
			saved.SetDefault();
			saved.Save();
		}
	}
}
