/*
 * Builds a ScreenshotAndroid whose folder and file name format come from the string table, with
 * the shutter sound turned off.
 */
using UnityEngine;
public class ScreenshotFactory
{
    public ScreenshotFactory()
	{
	}
    public Screenshot CreateScreenshot()
    {
        ScreenshotAndroid screen_shot   = ScreenshotAndroid.Create();
        screen_shot.save_directory      = StringTable.GetStringTable(StringTable.TableData.SCREENSHOT_DIR);
        screen_shot.file_name_format    = StringTable.GetStringTable(StringTable.TableData.SCREENSHOT_FILE_NAME);
        screen_shot.play_shutter_sound  = false;
        return screen_shot;
    }

}
