/*
 * Fetches the user's paid course subscriptions from a web API and turns them into a bit flag of
 * course types plus optional per-course expiry times. Request fills one instance from the
 * response. UpdateCourseInfo runs Request on a fresh instance and copies the result into
 * AccountInfo.inst. It also stores or clears the expiry times in PlayerPrefs.
 * GetEnableCourseType_1Day later reads those stored expiries back against server time and grants a
 * lapsed course until the end of its expiry day. The static helpers test bits on any flag value,
 * so callers can use them on AccountInfo data without an instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class.
/// Mypage course info.
/// </summary>
internal class MyPageCourseInfo
{
    /// <summary>
    /// PlayerPrefs keys shared by UpdateCourseInfo, which writes or deletes them, and
    /// GetEnableCourseType_1Day, which reads them; NORMAL_350 has no key of its own.
    /// </summary>
    public static readonly string course300TimeKey = Module.gxo<string>(3320351608u);
    public static readonly string course500TimeKey = Module.gxn<string>(3827310654u);
    public static readonly string course700TimeKey = Module.gxm<string>(315395034u);

    /// <summary>
    /// Enum.
    /// Course type.
    /// </summary>
    public enum COURSE_TYPE : int
    {
        /// <summary>
        /// Values are single bits (1, 2, 4, 8), so several courses combine in one int; for example
        /// 300 and 500 together give 5.
        /// </summary>
        NORMAL_300 = 1 << 0,
        NORMAL_350 = 1 << 1,
        NORMAL_500 = 1 << 2,
        NORMAL_700 = 1 << 3
    }

    /// <summary>
    /// Class.
    /// User course data.
    /// </summary>
    private class UserCourseData
    {
        /// <summary>
        /// Raw JSON fields of one response entry, read by GetUserCourseData; only subscription_type
        /// and limit_dt are consumed in Request.
        /// </summary>
        public JSONObject subscription_type;
        public JSONObject is_trial;
        public JSONObject limit_dt;
    }

    /// <summary>
    /// OR of COURSE_TYPE bits; Request resets it to 0 only after a successful response, so a failed
    /// request leaves the previous value.
    /// </summary>
    private int m_CourseTypeBitFlag;

    private bool m_IsRequestError = false;
    /// <summary>
    /// Set to empty at the start of each Request and replaced by the HTTP status when one is
    /// reported.
    /// </summary>
    private string m_RequestStatusCode = null;

    /// <summary>
    /// Null means the entry had no limit_dt string or the course was not in the response;
    /// NORMAL_350 never gets a field here.
    /// </summary>
    private DateTime? m_TimeLimitNormal300;
    private DateTime? m_TimeLimitNormal500;
    private DateTime? m_TimeLimitNormal700;

    //----------------------------------------------------------------------
    // Accessor.
    //----------------------------------------------------------------------
    /// <summary>
    /// Merge course type.
    /// </summary>
    /// <value>The course types.</value>
    public int CourseTypes
    {
        get
        {
            return m_CourseTypeBitFlag;
        }
    }
    /// <summary>
    /// Is course type.
    /// </summary>
    /// <value><c>true</c> if this instance is course type; otherwise, <c>false</c>.</value>
    public bool IsCourseType { get { return IsCourseType_(m_CourseTypeBitFlag); } }

    /// <summary>
    /// Determines whether this instance is course type_normal300.
    /// </summary>
    /// <value><c>true</c> if this instance is course type_normal300; otherwise, <c>false</c>.</value>
    public bool IsCourseType_Normal300 { get { return IsCourseType_Normal300_(m_CourseTypeBitFlag); } }
    /// <summary>
    /// Determines whether this instance is course type_normal350.
    /// </summary>
    /// <value><c>true</c> if this instance is course type_normal350; otherwise, <c>false</c>.</value>
    public bool IsCourseType_Normal350 { get { return IsCourseType_Normal350_(m_CourseTypeBitFlag); } }
    /// <summary>
    /// Determines whether this instance is course type_normal500.
    /// </summary>
    /// <value><c>true</c> if this instance is course type_normal500; otherwise, <c>false</c>.</value>
    public bool IsCourseType_Normal500 { get { return IsCourseType_Normal500_(m_CourseTypeBitFlag); } }
    /// <summary>
    /// Determines whether this instance is course type_normal700.
    /// </summary>
    /// <value><c>true</c> if this instance is course type_normal700; otherwise, <c>false</c>.</value>
    public bool IsCourseType_Normal700 { get { return IsCourseType_Normal700_(m_CourseTypeBitFlag); } }

    /// <summary>
    /// True when 500 and 700 are both held together with either 300 or 350.
    /// </summary>
    public bool IsCouseType_All { get { return IsCouseType_All_(m_CourseTypeBitFlag); } }

    public static bool IsCourseType_(int typeBitFlag)
    {
        // Any bit counts as a paid course, so 0 is the only "no course" value.
        return (typeBitFlag != 0);
    }
    public static bool IsCourseType_Normal300_(int typeBitFlag)
    {
        return ((typeBitFlag & (int)COURSE_TYPE.NORMAL_300) != 0);
    }
    public static bool IsCourseType_Normal350_(int typeBitFlag)
    {
        return ((typeBitFlag & (int)COURSE_TYPE.NORMAL_350) != 0);
    }
    public static bool IsCourseType_Normal500_(int typeBitFlag)
    {
        return ((typeBitFlag & (int)COURSE_TYPE.NORMAL_500) != 0);
    }
    public static bool IsCourseType_Normal700_(int typeBitFlag)
    {
        return ((typeBitFlag & (int)COURSE_TYPE.NORMAL_700) != 0);
    }
    public static bool IsCouseType_All_(int typeBitFlag)
    {
        // Example: 14 (350|500|700) gives true; 7 (300|350|500) gives false because the 700 bit is
        // missing.
        return (IsCourseType_Normal300_(typeBitFlag) || IsCourseType_Normal350_(typeBitFlag)) && IsCourseType_Normal500_(typeBitFlag) && IsCourseType_Normal700_(typeBitFlag);
    }

    /// <summary>
    /// Determines whether this instance is request error.
    /// </summary>
    /// <value><c>true</c> if this instance is request error; otherwise, <c>false</c>.</value>
    public bool IsRequestError {  get { return m_IsRequestError; } }
    /// <summary>
    /// Gets the request status code.
    /// </summary>
    /// <value>The request status code.</value>
    public string RequestStatusCode { get { return m_RequestStatusCode; } }
    /// <summary>
    /// Gets the course type code list.
    /// </summary>
    /// <value>The course type code list.</value>
    public string[] CourseTypeCodeList
    {
        get
        {
            // Keys are added in fixed 300, 350, 500, 700 order; flag 5 yields the 300 and 500
            // keys, and flag 0 yields an empty array.
            List<string> idList = new List<string>();
            if (IsCourseType_Normal300) { idList.Add(GameConstants.productIdKey_normal300); }
            if (IsCourseType_Normal350) { idList.Add(GameConstants.productIdKey_normal350); }
            if (IsCourseType_Normal500) { idList.Add(GameConstants.productIdKey_normal500); }
            if (IsCourseType_Normal700) { idList.Add(GameConstants.productIdKey_normal700); }

            return idList.ToArray();
        }
    }

    /// <summary>
    /// Gets the time limit_normal300.
    /// </summary>
    /// <value>The time limit_normal300.</value>
    public DateTime? TimeLimit_Normal300 { get { return m_TimeLimitNormal300; } }
    /// <summary>
    /// Gets the time limit_normal500.
    /// </summary>
    /// <value>The time limit_normal500.</value>
    public DateTime? TimeLimit_Normal500 { get { return m_TimeLimitNormal500; } }
    /// <summary>
    /// Gets the time limit_normal700.
    /// </summary>
    /// <value>The time limit_normal700.</value>
    public DateTime? TimeLimit_Normal700 { get { return m_TimeLimitNormal700; } }

    /// <summary>
    /// Coroutine.
    /// Request course info.
    /// </summary>
    /// <param name="_courseInfo">Output.</param>
    /// <param name="_monoBehaviour">Parent.</param>
    public static IEnumerator Request(MyPageCourseInfo _courseInfo, MonoBehaviour _monoBehaviour)
    {
        // Cleared first so a response without a status does not leave the code from an earlier
        // call.
        _courseInfo.m_RequestStatusCode = string.Empty;
        string _reqParam = WWWUtil.GetWebAPIRequestParamBase();
        string _wwwText = null;
        string _wwwError = null;
        string _wwwStatus = null;
        // Waits for the nested web request to finish; the callback only copies its three results
        // into locals, which are checked after the yield.
        yield return _monoBehaviour.StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, status) =>
        {
            _wwwText = text;
            _wwwError = error;
            _wwwStatus = status;

        }, GameConstants.WebAPIHttpHost, Module.gxo<string>(3535313438u), _reqParam, _monoBehaviour));

        if (_wwwStatus != null)
        {
            _courseInfo.m_RequestStatusCode = _wwwStatus;
        }

        // A failure is a null body, a non-null error string, or a body GetUserCourseData cannot
        // turn into an array.
        bool _error = (_wwwText == null) || (_wwwError != null);
        UserCourseData[] _courseTypeDataItems = (_error) ? (null) : (GetUserCourseData(_wwwText));
        _error = (_error || (_courseTypeDataItems == null));

        if (_error)
        {
            // The bit flag and time limits are left untouched on failure, so callers must check
            // IsRequestError before trusting them.
            _courseInfo.m_IsRequestError = true;
            yield break;
        }
        _courseInfo.m_CourseTypeBitFlag = 0;
        _courseInfo.m_IsRequestError = false;
        for (int index = 0; index < _courseTypeDataItems.Length; index++)
        {
            UserCourseData _data = _courseTypeDataItems[index];
            DateTime? _limitDate = null;

            // An empty or missing limit string leaves the expiry null rather than a parsed date.
            if (!string.IsNullOrEmpty(_data.limit_dt.str))
            {
                // The string is normalised by a text replacement before parsing; a result
                // DateTime.Parse cannot read throws out of the coroutine.
                string _limitStr = _data.limit_dt.str.Replace(Module.gxn<string>(2062112669u), Module.gxp<string>(2899730444u));
                _limitDate = DateTime.Parse(_limitStr);
            }

            // Entries are matched against the product keys in GameConstants; a duplicate entry ORs
            // the same bit again and overwrites the earlier expiry.
            string _productKey = _data.subscription_type.str;
            if (_productKey == GameConstants.productIdKey_normal300)
            {
                _courseInfo.m_CourseTypeBitFlag |= (int)COURSE_TYPE.NORMAL_300;
            }
            else if (_productKey == GameConstants.productIdKey_normal350)
            {
                _courseInfo.m_CourseTypeBitFlag |= (int)COURSE_TYPE.NORMAL_350;
            }
            else if (_productKey == GameConstants.productIdKey_normal500)
            {
                _courseInfo.m_CourseTypeBitFlag |= (int)COURSE_TYPE.NORMAL_500;
            }
            else if (_productKey == GameConstants.productIdKey_normal700)
            {
                _courseInfo.m_CourseTypeBitFlag |= (int)COURSE_TYPE.NORMAL_700;
            }
            else
            {
                // Unknown product keys set no bit and store no expiry.
                continue;
            }
            // Second lookup only stores expiries; NORMAL_350 matches nothing here, so its expiry
            // is discarded after its bit is set.
            if (_productKey == GameConstants.productIdKey_normal300)
            {
                _courseInfo.m_TimeLimitNormal300 = _limitDate;
            }
            else if (_productKey == GameConstants.productIdKey_normal500)
            {
                _courseInfo.m_TimeLimitNormal500 = _limitDate;
            }
            else if (_productKey == GameConstants.productIdKey_normal700)
            {
                _courseInfo.m_TimeLimitNormal700 = _limitDate;
            }
        }

        yield break;
    }
    private static UserCourseData[] GetUserCourseData(string _wwwText)
    {
        UserCourseData[] _dataItems = null;
        int index;
        JSONObject data;
        // Each element of the parsed top-level list becomes one UserCourseData, in response order.
        JSONObject _jsonObject = new JSONObject(_wwwText);
        if (_jsonObject.list.Count < 0)
        {
            return null;
        }

        _dataItems = new UserCourseData[_jsonObject.list.Count];
        index = 0;
        for (; index < _dataItems.Length; index++)
        {
            _dataItems[index] = new UserCourseData();
            data = _jsonObject.list[index];

            //----------------------------------------------------------------------
            // Type.
            //----------------------------------------------------------------------
            _dataItems[index].subscription_type = data.GetField(Module.gxn<string>(3545506076u));

            //----------------------------------------------------------------------
            // Trial.
            //----------------------------------------------------------------------
            _dataItems[index].is_trial = data.GetField(Module.gxl<string>(1833130665u));

            //----------------------------------------------------------------------
            // Limit.
            //----------------------------------------------------------------------
            _dataItems[index].limit_dt = data.GetField(Module.gxm<string>(3306601325u));
        }

        return _dataItems;
    }

    /// <summary>
    /// Update course info.
    /// </summary>
    /// <param name="dst">Output.</param>
    /// <param name="parent">Parent.</param>
    public static IEnumerator UpdateCourseInfo(System.Action<bool> dst, MonoBehaviour parent)
    {
        // True is passed to dst when the request failed or when the course flags changed.
        bool _result = false;
        // A fresh instance means all time limits start null, so a course missing from the response
        // deletes its stored key below.
        MyPageCourseInfo _courseInfo = new MyPageCourseInfo();
        yield return parent.StartCoroutine(MyPageCourseInfo.Request(_courseInfo, parent));

        if (_courseInfo.IsRequestError)
        {
            _result = true;
            // On failure is_charged_course is recomputed from the cached user_course_types, and
            // the stored expiries stay as they were.
            AccountInfo.inst.is_charged_course = IsCourseType_(AccountInfo.inst.user_course_types);
        }
        else
        {
            // Comparing before the assignment is what detects a change; e.g. cached 1 and new 5
            // reports true.
            if (AccountInfo.inst.user_course_types != _courseInfo.CourseTypes)
            {
                _result = true;
            }

            AccountInfo.inst.user_course_types = _courseInfo.CourseTypes;
            AccountInfo.inst.is_charged_course = _courseInfo.IsCourseType;

            if (_courseInfo.TimeLimit_Normal300.HasValue)
            {
                // Stored with DateTime.ToString in the current culture format;
                // GetEnableCourseType_1Day reads it back with TryParse under the same culture.
                PlayerPrefs.SetString(course300TimeKey, _courseInfo.TimeLimit_Normal300.Value.ToString());
            }
            else
            {
                PlayerPrefs.DeleteKey(course300TimeKey);
            }
            if (_courseInfo.TimeLimit_Normal500.HasValue)
            {
                PlayerPrefs.SetString(course500TimeKey, _courseInfo.TimeLimit_Normal500.Value.ToString());
            }
            else
            {
                PlayerPrefs.DeleteKey(course500TimeKey);
            }
            if (_courseInfo.TimeLimit_Normal700.HasValue)
            {
                PlayerPrefs.SetString(course700TimeKey, _courseInfo.TimeLimit_Normal700.Value.ToString());
            }
            else
            {
                PlayerPrefs.DeleteKey(course700TimeKey);
            }
        }

        // dst is optional; the callback runs after PlayerPrefs has been updated.
        if (dst != null) dst(_result);
        yield break;
    }

    /// <summary>
    /// Gets the enable course type_1 day.
    /// </summary>
    /// <returns>The enable course type_1 day.</returns>
    /// <param name="course_1day">1day course type.</param>
    /// <param name="courseType">Course type.</param>
    public static Coroutine GetEnableCourseType_1Day(System.Action<int> course_1day, int courseType)
    {
        // Placeholder value, replaced by the server time before any check runs.
        DateTime nowTime = DateTime.Now;

        string timeLimit = null;
        // Returns the Coroutine from GetServerTime; course_1day is called only inside its
        // callback, after the server time arrives.
        return CommonApi.GetServerTime((arg1) =>
        {
            nowTime = arg1;

            bool _check = false;
            timeLimit = null;
            // Normal300
            _check = !MyPageCourseInfo.IsCourseType_Normal300_(courseType) && !MyPageCourseInfo.IsCourseType_Normal350_(courseType);
            if (_check && PlayerPrefs.HasKey(MyPageCourseInfo.course300TimeKey))
            {
                timeLimit = PlayerPrefs.GetString(MyPageCourseInfo.course300TimeKey);
                DateTime result = new DateTime();
                // Grace lasts until midnight ending the expiry day: an expiry at 15:00 keeps the
                // course until the next day's 00:00. An unparsable value adds nothing.
                if (System.DateTime.TryParse(timeLimit, out result) && nowTime < result.Date.AddDays(1.0d))
                {
                    courseType = courseType | ((int)MyPageCourseInfo.COURSE_TYPE.NORMAL_300);
                }
            }
            // Normal500
            _check = !MyPageCourseInfo.IsCourseType_Normal500_(courseType);
            if (_check && PlayerPrefs.HasKey(MyPageCourseInfo.course500TimeKey))
            {
                timeLimit = PlayerPrefs.GetString(MyPageCourseInfo.course500TimeKey);
                DateTime result;
                if (System.DateTime.TryParse(timeLimit, out result) && nowTime < result.Date.AddDays(1.0d))
                {
                    courseType = courseType | ((int)MyPageCourseInfo.COURSE_TYPE.NORMAL_500);
                }
            }
            // Normal700
            _check = !MyPageCourseInfo.IsCourseType_Normal700_(courseType);
            if (_check && PlayerPrefs.HasKey(MyPageCourseInfo.course700TimeKey))
            {
                timeLimit = PlayerPrefs.GetString(MyPageCourseInfo.course700TimeKey);
                DateTime result;
                if (System.DateTime.TryParse(timeLimit, out result) && nowTime < result.Date.AddDays(1.0d))
                {
                    courseType = courseType | ((int)MyPageCourseInfo.COURSE_TYPE.NORMAL_700);
                }
            }

            // Receives the original flag with any grace-period bits ORed in.
            if (course_1day != null) course_1day(courseType);

        });
    }

    /// <summary>
    /// Gets the bag item stack add value.
    /// </summary>
    /// <returns>The bag item stack add value.</returns>
    /// <param name="courseType">Course type.</param>
    public static int GetBagItemStackAddValue(int courseType)
    {
        // Sums configured bonuses from constData; a missing constant entry adds 0, and a
        // non-numeric first value makes int.Parse throw.
        int _value = 0;

        // 300 and 350 share the 300 bonus, added once even when both bits are set.
        if (IsCourseType_Normal300_(courseType) || IsCourseType_Normal350_(courseType))
        {
            ConstElement _constData300 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_300);
            if (_constData300 != null)
            {
                _value += int.Parse(_constData300.value[0]);
            }
        }

        if (IsCourseType_Normal500_(courseType))
        {
            ConstElement _constData500 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_500);
            if (_constData500 != null)
            {
                _value += int.Parse(_constData500.value[0]);
            }
        }

        if (IsCourseType_Normal700_(courseType))
        {
            ConstElement _constData700 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_700);
            if (_constData700 != null)
            {
                _value += int.Parse(_constData700.value[0]);
            }
        }

        // The all-courses bonus comes on top of the individual ones; for 14 (350|500|700) the
        // result is the 300, 500, 700 and ALL values added together.
        if (IsCouseType_All_(courseType))
        {
            ConstElement _constDataAll = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_ALL);
            if (_constDataAll != null)
            {
                _value += int.Parse(_constDataAll.value[0]);
            }
        }

        return _value;
    }
}
