/*
 * Shows a modal, page-by-page NPC message. Create replaces any live window with a new one held in
 * a static field, and SetMessageInfo splits the text on NEXT_TAG and starts InitSetting.
 * InitSetting runs ExtractingCell, which strips inline tags from each segment, loads any image and
 * sound, and turns each segment into one or more Cell pages in cellList. Taps on the background or
 * the Space pad button call ChangeNextPage, which shows cellList[nowPage] through UpdateScene and
 * advances nowPage, fading the canvas image as image paths change. Past the last page, or on skip
 * or the back key, DestroyWindow runs CloseTask, which destroys the object, clears the static
 * instance and runs the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UGUI
{
  /// <summary>
  /// At most one window is reachable through the static isntance field, because Create closes the
  /// previous one before it stores the new one.
  /// </summary>
  public class PagedMessageWindow : UIPanel
  {
    /// <summary>
    /// Prefab path passed to UIUtil.CreatePanelUI, which places the panel on the MODAL_2 layer.
    /// </summary>
    private static readonly string UI_PATH = "UI/Common/Prefab/PagedMessageWindow";
    private static readonly string ARROW_SPRITE_NAME = "Arrow_Sprite";
    private const float FADE_TIME = 0.5f;
    private static readonly string NEXT_TAG;
    private static readonly string EMPTY_TAG;
    private static readonly string PLAYER_NAME_TAG;
    private static readonly string TAG_HEAD;
    private static readonly string TAG_BOTTOM;
    private static readonly string MALE_TAG_DIST;
    private static readonly string FEMALE_TAG_DIST;
    private static readonly string IMAGE_TAG_DIST;
    private static readonly string SOUND_TAG_DIST;
    private static readonly string NPC_NAME_TAG_DIST;
    private static readonly string REGEX_PATTERN_MALE;
    private static readonly string REGEX_PATTERN_FEMALE;
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private Image canvasImage;
    [SerializeField]
    private Text messageText;
    [SerializeField]
    private AtlasImage nextArrowImage;
    [SerializeField]
    private GameObject npcNameWindowObj;
    [SerializeField]
    private Text npcNameText;
    [SerializeField]
    private Button backGroundButton;
    [SerializeField]
    private Button skipButton;
    [SerializeField]
    private Text skipButtonText;
    /// <summary>
    /// The current window, set by Create and cleared by CloseTask; IsCreated and DestroyWindow read
    /// it.
    /// </summary>
    private static PagedMessageWindow isntance;
    /// <summary>
    /// Seconds InitSetting waits after the first page is shown before isInit lets taps advance
    /// pages.
    /// </summary>
    private float waitSeconds;
    /// <summary>
    /// Run once by CloseTask after the window is destroyed, whether it closed at the end, by skip,
    /// by the back key or because Create replaced it.
    /// </summary>
    private Action callBack;
    private string[] messageArray;
    private string defaultNpcName;
    /// <summary>
    /// Pages built by ExtractingCell; its Count becomes maxPageNum.
    /// </summary>
    private List<PagedMessageWindow.Cell> cellList;
    /// <summary>
    /// Sprites keyed by asset path; LoadImage fills it and SwitchImageTask reads it, so a path that
    /// failed to load or had no usable component is never shown.
    /// </summary>
    private Dictionary<string, Sprite> spriteDictionary;
    /// <summary>
    /// Index of the next page to show, not the page on screen, because ChangeNextPage increments it
    /// right after UpdateScene.
    /// </summary>
    private int nowPage;
    private int maxPageNum;
    private string currectImagePath;
    private uTools.TweenAlpha tweenImage;
    /// <summary>
    /// True only after a fade-in finishes, or when NoSwitchImageTask cuts a tween short at full
    /// alpha; OnBackGroundButton uses it to decide whether to fade out first.
    /// </summary>
    private bool isImageDrew;
    /// <summary>
    /// Gate for OnBackGroundButton; false from SetMessageInfo until InitSetting has waited
    /// waitSeconds.
    /// </summary>
    private bool isInit;
    private UISoundConfig _soundConfig;

    /// <summary>
    /// The tags are hidden strings: placeholders made from their names, as Module gives named ones.
    /// </summary>
    static PagedMessageWindow()
    {
      PagedMessageWindow.NEXT_TAG = "hidden:" + nameof(PagedMessageWindow.NEXT_TAG);
      PagedMessageWindow.EMPTY_TAG = "hidden:" + nameof(PagedMessageWindow.EMPTY_TAG);
      PagedMessageWindow.PLAYER_NAME_TAG = "hidden:" + nameof(PagedMessageWindow.PLAYER_NAME_TAG);
      PagedMessageWindow.TAG_HEAD = "hidden:" + nameof(PagedMessageWindow.TAG_HEAD);
      PagedMessageWindow.TAG_BOTTOM = "hidden:" + nameof(PagedMessageWindow.TAG_BOTTOM);
      PagedMessageWindow.MALE_TAG_DIST = "hidden:" + nameof(PagedMessageWindow.MALE_TAG_DIST);
      PagedMessageWindow.FEMALE_TAG_DIST = "hidden:" + nameof(PagedMessageWindow.FEMALE_TAG_DIST);
      PagedMessageWindow.IMAGE_TAG_DIST = "hidden:" + nameof(PagedMessageWindow.IMAGE_TAG_DIST);
      PagedMessageWindow.SOUND_TAG_DIST = "hidden:" + nameof(PagedMessageWindow.SOUND_TAG_DIST);
      PagedMessageWindow.NPC_NAME_TAG_DIST = "hidden:" + nameof(PagedMessageWindow.NPC_NAME_TAG_DIST);
      PagedMessageWindow.REGEX_PATTERN_MALE = "hidden:" + nameof(PagedMessageWindow.REGEX_PATTERN_MALE);
      PagedMessageWindow.REGEX_PATTERN_FEMALE = "hidden:" + nameof(PagedMessageWindow.REGEX_PATTERN_FEMALE);
    }

    /// <summary>
    /// Lazily caches GameSystem.inst.uiSoundConfig; while GameSystem.inst is missing it returns
    /// null and tries again on the next read.
    /// </summary>
    private UISoundConfig soundConfig
    {
      get
      {
        if (this._soundConfig == null && (bool) GameSystem.inst)
          this._soundConfig = GameSystem.inst.uiSoundConfig;
        return this._soundConfig;
      }
    }

    public static PagedMessageWindow Create(Action callBack)
    {
      return PagedMessageWindow.Create(callBack, 0.0f);
    }

    public static PagedMessageWindow Create(float waitSeconds)
    {
      return PagedMessageWindow.Create((Action) null, waitSeconds);
    }

    /// <summary>
    /// Closing the old window first runs its callback, before the new one is created.
    /// </summary>
    public static PagedMessageWindow Create(Action callBack = null, float waitSeconds = 0.0f)
    {
      if ((UnityEngine.Object) PagedMessageWindow.isntance != (UnityEngine.Object) null)
        PagedMessageWindow.isntance.CloseTask();
      PagedMessageWindow.isntance = UIUtil.CreatePanelUI<PagedMessageWindow>(PagedMessageWindow.UI_PATH, CanvasManager.Layer.MODAL_2);
      PagedMessageWindow.isntance.callBack = callBack;
      PagedMessageWindow.isntance.waitSeconds = waitSeconds;
      return PagedMessageWindow.isntance;
    }

    /// <summary>
    /// Plays the NPC text sound once, when the panel is instantiated.
    /// </summary>
    private void Awake()
    {
      this.cellList = new List<PagedMessageWindow.Cell>();
      this.spriteDictionary = new Dictionary<string, Sprite>();
      UISoundManager.PlaySound(UISoundManager.SoundType.NpcText);
    }

    public void SetMessageInfo(string msg)
    {
      this.SetMessageInfo(msg, (string) null);
    }

    /// <summary>
    /// Setting isInit false blocks taps while pages are rebuilt. StopAllCoroutines stops a running
    /// InitSetting and the arrow flashing, so a second call starts clean. A null or empty message
    /// closes the window instead.
    /// </summary>
    public void SetMessageInfo(string msg, string npcName)
    {
      this.isInit = false;
      if (!string.IsNullOrEmpty(msg))
      {
        msg = UIUtil.GetModifiedMessage(msg);
        // StringSplitOptions.None keeps empty segments; ExtractingCell skips them, so back-to-back
        // NEXT_TAGs add no blank page.
        this.messageArray = msg.Split(new string[1]
        {
          PagedMessageWindow.NEXT_TAG
        }, StringSplitOptions.None);
        this.defaultNpcName = npcName;
        this.StopAllCoroutines();
        this.StartCoroutine(this.InitSetting());
      }
      else
      {
        PagedMessageWindow.DestroyWindow();
      }
    }

    private IEnumerator InitSetting()
    {
      this.nowPage = 0;
      this.currectImagePath = string.Empty;
      this.cellList.Clear();
      // Removing before adding keeps exactly one listener when InitSetting runs again for a new
      // message.
      this.backGroundButton.onClick.RemoveListener(new UnityAction(this.OnBackGroundButton));
      this.backGroundButton.onClick.AddListener(new UnityAction(this.OnBackGroundButton));
      this.skipButton.onClick.RemoveListener(new UnityAction(this.OnSkipButton));
      this.skipButton.onClick.AddListener(new UnityAction(this.OnSkipButton));
      this.skipButtonText.text = StringTable.GetStringTable(StringTable.TableData.TEXT_SKIP);
      this.SetNPCName(this.defaultNpcName);
      if (AtlasResources.inst != null)
        AtlasResources.inst.SetMainSpriteAtlas(this.nextArrowImage, PagedMessageWindow.ARROW_SPRITE_NAME);
      // ExtractingCell must finish before maxPageNum is read and the first page is shown, because
      // it yields while assets load.
      yield return (object) this.ExtractingCell();
      this.messageArray = (string[]) null;
      this.maxPageNum = this.cellList.Count;
      this.StartCoroutine(this.NextArrowFlashingTask());
      // Shows page 0 straight away and sets nowPage to 1.
      this.ChangeNextPage();
      yield return (object) new WaitForSeconds(this.waitSeconds);
      this.isInit = true;
    }

    /// <summary>
    /// Reads the player name and sex once, defaulting to an empty name and sex 0 when no
    /// PlayerController exists. Each segment is processed in a fixed order: empty tag, image tag,
    /// sound tag, player name, male and female parts, NPC name tag. Then the segment is split into
    /// display texts and the coroutine waits for that segment's loads before adding cells.
    /// </summary>
    private IEnumerator ExtractingCell()
    {
      string playerName = string.Empty;
      int sexNo = 0;
      if ((bool) PlayerController.inst)
      {
        playerName = PlayerController.inst.fieldPlayer.playerName;
        sexNo = PlayerController.inst.fieldPlayer.FieldPlayerCtrl.GetAvatar.sex_no;
      }
      for (int index = 0; index < this.messageArray.Length; ++index)
      {
        string message = this.messageArray[index];
        if (string.IsNullOrEmpty(message))
          continue;
        PagedMessageWindow.Cell cell = new PagedMessageWindow.Cell();
        bool isImageFinish = false;
        bool isSoundFinish = false;
        // An empty-tag segment becomes a page that hides the canvas image; its image tag is still
        // removed from the text but never loaded.
        if (this.IsEmptyTag(message))
        {
          message = message.Replace(PagedMessageWindow.EMPTY_TAG, string.Empty);
          cell.isEmpty = true;
        }
        string imageTag = this.GetTag(PagedMessageWindow.IMAGE_TAG_DIST, message);
        if (string.IsNullOrEmpty(imageTag))
        {
          isImageFinish = true;
        }
        else
        {
          message = message.Replace(imageTag, string.Empty);
          if (!cell.isEmpty)
          {
            cell.imagePath = this.RemoveParenthesisTag(imageTag);
            // The callback may run synchronously on a cache hit or later after the asset load; a
            // failed load clears imagePath so the page shows no image.
            this.LoadImage((Action<bool>) (res =>
            {
              if (!res)
                cell.imagePath = string.Empty;
              isImageFinish = true;
            }), cell.imagePath);
          }
          else
            isImageFinish = true;
        }
        string soundTag = this.GetTag(PagedMessageWindow.SOUND_TAG_DIST, message);
        if (!string.IsNullOrEmpty(soundTag))
        {
          message = message.Replace(soundTag, string.Empty);
          cell.soundPath = this.RemoveParenthesisTag(soundTag);
          this.LoadSound((Action<bool>) (res =>
          {
            if (!res)
              cell.soundPath = string.Empty;
            isSoundFinish = true;
          }), cell.soundPath);
        }
        else
          isSoundFinish = true;
        // The player name replaces every PLAYER_NAME_TAG in the segment.
        if (this.IsPlayerNameTag(message))
          message = message.Replace(PagedMessageWindow.PLAYER_NAME_TAG, playerName);
        string maleTag = this.GetTag(PagedMessageWindow.MALE_TAG_DIST, message);
        if (!string.IsNullOrEmpty(maleTag))
        {
          // sex_no 0 keeps the male pattern's text, replacing it with a string from Module; any
          // other value deletes every match.
          if (sexNo == 0)
            message = Regex.Replace(message, PagedMessageWindow.REGEX_PATTERN_MALE, Module.gxp<string>(112755669U));
          else
            message = Regex.Replace(message, PagedMessageWindow.REGEX_PATTERN_MALE, string.Empty);
        }
        string femaleTag = this.GetTag(PagedMessageWindow.FEMALE_TAG_DIST, message);
        if (!string.IsNullOrEmpty(femaleTag))
        {
          // Mirrors the male branch: only sex_no 1 keeps the female text.
          if (sexNo == 1)
            message = Regex.Replace(message, PagedMessageWindow.REGEX_PATTERN_FEMALE, Module.gxl<string>(1983561039U));
          else
            message = Regex.Replace(message, PagedMessageWindow.REGEX_PATTERN_FEMALE, string.Empty);
        }
        string npcNameTag = this.GetTag(PagedMessageWindow.NPC_NAME_TAG_DIST, message);
        if (!string.IsNullOrEmpty(npcNameTag))
        {
          message = message.Replace(npcNameTag, string.Empty);
          // After the outer characters are stripped, the leading NPC_NAME_TAG_DIST is cut off,
          // leaving only the name.
          cell.npcName = this.RemoveParenthesisTag(npcNameTag).Substring(PagedMessageWindow.NPC_NAME_TAG_DIST.Length);
        }
        // Splits the remaining text to fit messageText, so one segment can become several pages.
        string[] texts = UIUtil.GetSpritTexts(this.messageText, message);
        // The flags are captured by the load callbacks; this waits until both are set before cells
        // are added.
        yield return (object) new WaitWhile((Func<bool>) (() => !isImageFinish || !isSoundFinish));
        if (texts.Length <= 0)
        {
          // A segment with no display text still yields one page, so a tag-only segment can show
          // an image or play a sound.
          this.cellList.Add(new PagedMessageWindow.Cell(string.Empty, cell.npcName, cell.imagePath, cell.soundPath, cell.isEmpty));
        }
        else
        {
          // Only the first page of a segment carries its image, sound and empty flag; for example
          // three texts give three cells, and the second and third repeat only the NPC name.
          this.cellList.Add(new PagedMessageWindow.Cell(texts[0], cell.npcName, cell.imagePath, cell.soundPath, cell.isEmpty));
          for (int textIndex = 1; textIndex < texts.Length; ++textIndex)
            this.cellList.Add(new PagedMessageWindow.Cell(texts[textIndex], cell.npcName, string.Empty, string.Empty, false));
        }
      }
    }

    /// <summary>
    /// True when EMPTY_TAG occurs at least once, since one occurrence splits the message into two
    /// parts.
    /// </summary>
    private bool IsEmptyTag(string message)
    {
      if (message.Split(new string[1]
      {
        PagedMessageWindow.EMPTY_TAG
      }, StringSplitOptions.None).Length > 1)
        return true;
      return false;
    }

    private bool IsPlayerNameTag(string message)
    {
      if (message.Split(new string[1]
      {
        PagedMessageWindow.PLAYER_NAME_TAG
      }, StringSplitOptions.None).Length > 1)
        return true;
      return false;
    }

    /// <summary>
    /// Returns the text from the first TAG_HEAD+distinctionTag match through the first character of
    /// the next TAG_BOTTOM, or empty when either is missing. For example, a head at index 5 and a
    /// bottom at index 20 give Substring(5, 16), covering indexes 5 to 20.
    /// </summary>
    private string GetTag(string distinctionTag, string message)
    {
      if (string.IsNullOrEmpty(message))
        return string.Empty;
      int start = message.IndexOf(PagedMessageWindow.TAG_HEAD + distinctionTag);
      if (start < 0)
        return string.Empty;
      int end = message.IndexOf(PagedMessageWindow.TAG_BOTTOM, start);
      if (end < 0)
        return string.Empty;
      int length = end - start;
      return message.Substring(start, length + 1);
    }

    /// <summary>
    /// Drops the first and last character of a tag returned by GetTag.
    /// </summary>
    private string RemoveParenthesisTag(string tag)
    {
      tag = tag.Substring(1, tag.Length - 2);
      return tag;
    }

    /// <summary>
    /// Reports true when the asset loaded, even when none of Image, UITexture or SpriteRenderer is
    /// found; in that case no sprite is cached and SwitchImageTask treats the path as missing.
    /// </summary>
    private void LoadImage(Action<bool> result, string path)
    {
      if (this.spriteDictionary.ContainsKey(path))
      {
        result(true);
      }
      else
      {
        AssetBundleManager.LoadResourceStart(new Action<string, UnityEngine.Object>((assetName, asset) =>
        {
          if ((bool) asset)
          {
            Image image = ((GameObject) asset).GetComponent<Image>();
            if ((bool) (UnityEngine.Object) image)
            {
              this.spriteDictionary.Add(path, image.sprite);
            }
            else
            {
              UITexture uiTexture = ((GameObject) asset).GetComponent<UITexture>();
              if ((bool) (UnityEngine.Object) uiTexture)
              {
                Texture2D mainTexture = (Texture2D) uiTexture.mainTexture;
                // The sprite covers the whole texture with a centered pivot.
                Sprite sprite = Sprite.Create(mainTexture, new Rect(0.0f, 0.0f, (float) mainTexture.width, (float) mainTexture.height), new Vector2(0.5f, 0.5f));
                this.spriteDictionary.Add(path, sprite);
              }
              else
              {
                SpriteRenderer spriteRenderer = ((GameObject) asset).GetComponent<SpriteRenderer>();
                if ((bool) (UnityEngine.Object) spriteRenderer)
                  this.spriteDictionary.Add(path, spriteRenderer.sprite);
              }
            }
          }
          result((bool) asset);
        }), path, AssetBundleManager.UnloadTiming.FewSecondsLater, AssetBundleManager.LOAD_PRIORITY.HIGH);
      }
    }

    /// <summary>
    /// Only reports whether the clip loaded; the clip is not kept here, and PlaySound loads it
    /// again by path.
    /// </summary>
    private void LoadSound(Action<bool> result, string path)
    {
      this.StartCoroutine(SoundManager.LoadAudioClipAsync(new Action<string, AudioClip>((str, clip) => result((bool) (UnityEngine.Object) clip)), path, AssetBundleManager.LOAD_PRIORITY.HIGH));
    }

    /// <summary>
    /// Starts with visible false, so the first fade hides the arrow; after that it toggles each
    /// cycle until the coroutines are stopped or the object is destroyed.
    /// </summary>
    private IEnumerator NextArrowFlashingTask()
    {
      if (!(bool) (UnityEngine.Object) this.nextArrowImage)
        yield break;
      bool visible = false;
      while (true)
      {
        yield return (object) UIUtil.Fade(visible, this.nextArrowImage.gameObject, 0.5f);
        visible = !visible;
        yield return (object) null;
      }
    }

    /// <summary>
    /// The Space pad button acts the same as tapping the background.
    /// </summary>
    private void Update()
    {
      if (!PadInput.GetButtonDown(PadInput.Axes.Space))
        return;
      this.OnBackGroundButton();
    }

    private void OnBackGroundButton()
    {
      if (!this.isInit)
        return;
      UISoundManager.PlaySound(UISoundManager.SoundType.NpcText);
      // When an image is on screen and the next page changes it, or the window is about to close,
      // the image fades out first and the page advances from the tween's finish callback.
      if (this.isImageDrew && this.IsPossibleFadeOut())
      {
        this.FadeCampusImage((Action) (() => this.ChangeNextPage()), false);
        this.isImageDrew = false;
      }
      else
        this.ChangeNextPage();
    }

    /// <summary>
    /// nowPage already points past the page on screen, so this checks the upcoming page; at or past
    /// maxPageNum the window is closing and the image should fade out.
    /// </summary>
    private bool IsPossibleFadeOut()
    {
      int nowPage = this.nowPage;
      if (nowPage >= this.maxPageNum)
        return true;
      return this.IsSwitchImage(nowPage);
    }

    /// <summary>
    /// Stops the current page's sound first. With three pages, the call from InitSetting shows page
    /// 0, two taps show pages 1 and 2, and the third tap finds nowPage 3 and closes the window.
    /// </summary>
    private void ChangeNextPage()
    {
      if (this.audioSource.isPlaying)
        this.audioSource.Stop();
      if (this.nowPage >= this.maxPageNum)
      {
        PagedMessageWindow.DestroyWindow();
      }
      else
      {
        this.UpdateScene(this.nowPage);
        ++this.nowPage;
      }
    }

    private void UpdateScene(int index)
    {
      // An empty message leaves the previous text in place (see SetMessageText).
      this.SetMessageText(cellList[index].message);
      PagedMessageWindow.Cell cell = this.cellList[index];
      this.SetNPCName(cell.npcName);
      // The switch check runs before SwitchImageTask because that sets currectImagePath; when an
      // image was actually started, a running tween is left alone.
      bool isSwitch = this.IsSwitchImage(index);
      bool imageStarted = this.SwitchImageTask(cell.imagePath);
      if (cell.isEmpty)
        this.EmptyTagTask();
      else if (!isSwitch)
        this.NoSwitchImageTask();
      else if (!imageStarted)
        this.NoSwitchImageTask();
      PagedMessageWindow.Cell cell1 = this.cellList[index];
      this.PlaySound(cell1.soundPath);
    }

    private void SetMessageText(string message)
    {
      if (string.IsNullOrEmpty(message))
        return;
      this.messageText.text = message;
    }

    /// <summary>
    /// A page without its own NPC name falls back to defaultNpcName; with neither, the name window
    /// is hidden. PLAYER_NAME_TAG and symbols are stripped before formatting.
    /// </summary>
    private void SetNPCName(string name)
    {
      this.npcNameWindowObj.SetActive(true);
      if (string.IsNullOrEmpty(name))
        name = this.defaultNpcName;
      if (!string.IsNullOrEmpty(name))
      {
        name = name.Replace(PagedMessageWindow.PLAYER_NAME_TAG, string.Empty);
        name = NGUITools.StripSymbols(name, string.Empty);
        this.npcNameText.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TEXT_JOIN_CHARACTER), (object) name);
      }
      else
        this.npcNameWindowObj.SetActive(false);
    }

    /// <summary>
    /// An empty page always counts as a switch. Any other page switches only when its image path is
    /// set and differs from currectImagePath, so a repeated path keeps the image without a new
    /// fade.
    /// </summary>
    private bool IsSwitchImage(int index)
    {
      if (!this.cellList[index].isEmpty)
      {
        string imagePath = this.cellList[index].imagePath;
        if (string.IsNullOrEmpty(imagePath))
          return false;
        if (imagePath == this.currectImagePath)
          return false;
      }
      return true;
    }

    /// <summary>
    /// Cuts a running tween short by jumping to its target alpha and setting isImageDrew to match
    /// that end state.
    /// </summary>
    private void NoSwitchImageTask()
    {
      if ((UnityEngine.Object) this.tweenImage != (UnityEngine.Object) null && this.tweenImage.isActiveAndEnabled)
      {
        this.tweenImage.enabled = false;
        float to = ((uTools.Tween<float>) this.tweenImage).to;
        if ((double) to >= 1.0)
          this.isImageDrew = true;
        else if ((double) to <= 0.0)
          this.isImageDrew = false;
        this.SetCanvasImageAlpha(to);
      }
    }

    /// <summary>
    /// Clearing currectImagePath makes the next page's image count as a switch, even when it has
    /// the same path as before.
    /// </summary>
    private void EmptyTagTask()
    {
      this.isImageDrew = false;
      this.SetCanvasImageAlpha(0.0f);
      this.currectImagePath = string.Empty;
      if ((UnityEngine.Object) this.tweenImage != (UnityEngine.Object) null)
        this.tweenImage.enabled = false;
    }

    /// <summary>
    /// Returns false when the path is empty or has no cached sprite, which leaves the canvas image
    /// as it was.
    /// </summary>
    private bool SwitchImageTask(string path)
    {
      if (!string.IsNullOrEmpty(path))
      {
        if (this.spriteDictionary.ContainsKey(path))
        {
          this.currectImagePath = path;
          Sprite s = this.spriteDictionary[this.currectImagePath];
          // isImageDrew becomes true only when the fade-in ends, so a tap during the fade does not
          // fade out first.
          this.FadeCampusImage((Action) (() => this.isImageDrew = true), true);
          this.canvasImage.sprite = s;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// The duration equals FADE_TIME, with no delay. The tween is stored in tweenImage so
    /// NoSwitchImageTask and EmptyTagTask can stop it.
    /// </summary>
    private void FadeCampusImage(Action onFinished, bool fadeIn)
    {
      float fromAlpha;
      float toAlpha;
      if (fadeIn)
      {
        fromAlpha = 0.0f;
        toAlpha = 1f;
      }
      else
      {
        fromAlpha = 1f;
        toAlpha = 0.0f;
      }
      this.tweenImage = uTools.TweenAlpha.Begin(this.canvasImage.gameObject, fromAlpha, toAlpha, 0.5f, 0.0f);
      // Clears any listener already on onFinished, so only this call's onFinished runs when the
      // tween ends.
      this.tweenImage.onFinished.RemoveAllListeners();
      this.tweenImage.onFinished.AddListener(new UnityAction(() => onFinished()));
    }

    private void SetCanvasImageAlpha(float alpha)
    {
      // Color is a struct, so it is copied, changed and assigned back.
      Color color = this.canvasImage.color;
      color.a = alpha;
      this.canvasImage.color = color;
    }

    private void PlaySound(string path)
    {
      if (string.IsNullOrEmpty(path))
        return;
      // The UI volume is applied before the mute check; when muted, no clip is loaded.
      if (this.soundConfig != null)
        this.audioSource.volume = this.soundConfig.uiVolume;
      if (this.soundConfig.isMuteUi)
        return;
      this.audioSource.clip = SoundManager.LoadAudioClip(path, false);
      this.audioSource.Play();
    }

    private void OnSkipButton()
    {
      PagedMessageWindow.DestroyWindow();
    }

    /// <summary>
    /// Closes only while the panel's CanvasGroup blocks raycasts, and returns true in both cases.
    /// </summary>
    public override bool OnBackKey()
    {
      if (UIExtension.CanvasGroup(this).blocksRaycasts)
        PagedMessageWindow.DestroyWindow();
      return true;
    }

    public static bool IsCreated()
    {
      // Unity's overloaded equality makes a destroyed window compare equal to null.
      return (UnityEngine.Object) PagedMessageWindow.isntance != (UnityEngine.Object) null && true;
    }

    public static void DestroyWindow()
    {
      if (!PagedMessageWindow.IsCreated())
        return;
      PagedMessageWindow.isntance.CloseTask();
    }

    /// <summary>
    /// The static field is cleared before the callback runs, so the callback can call Create again.
    /// Destroy takes effect at the end of the frame.
    /// </summary>
    private void CloseTask()
    {
      UnityEngine.Object.Destroy((UnityEngine.Object) ((Component) this).gameObject);
      PagedMessageWindow.isntance = (PagedMessageWindow) null;
      if (this.callBack == null)
        return;
      this.callBack();
    }

    /// <summary>
    /// One displayed page. Empty strings mean no image, no sound or no page-specific NPC name.
    /// </summary>
    private struct Cell
    {
      public string message;
      public string npcName;
      public string imagePath;
      public string soundPath;
      /// <summary>
      /// Marks a page that hides the canvas image instead of showing one.
      /// </summary>
      public bool isEmpty;

      public Cell(string _message,
                  string _npcName,
                  string _imagePath,
                  string _soundPath,
                  bool _isEmpty)
      {
        this.message = _message;
        this.npcName = _npcName;
        this.imagePath = _imagePath;
        this.soundPath = _soundPath;
        this.isEmpty = _isEmpty;
      }
    }
  }
}
