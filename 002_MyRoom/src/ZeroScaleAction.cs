/*
 * Watches one object's local scale and, whenever it crosses into or out of near-zero, calls an
 * action for every target object. Awake sets the watched object to the parent and sets the action
 * to deactivate targets while the scale is zero. Both can be replaced through the setters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ZeroScaleAction : MonoBehaviour
{
    [SerializeField] float m_ZeroValue = 0.0005f;
    [SerializeField] List<GameObject> m_TargetObjectList = new List<GameObject>();
    [SerializeField] GameObject m_ScaleObject;

    Action<GameObject, bool> m_Action;
    bool m_LastZeroFlag;

    /// <summary>
    /// 操作対象を追加.
    /// </summary>
    public void AddTargetObject(GameObject targetObject)
    {
        m_TargetObjectList.Add(targetObject);
    }

    /// <summary>
    /// ゼロ判定値を設定.
    /// </summary>
    public void SetZeroValue(float zeroValue)
    {
        m_ZeroValue = zeroValue;
    }

    /// <summary>
    /// Aaction を設定.
    /// オブジェクトとゼロフラグが渡ってきます.
    /// オブジェクトをアクティブにしたりするため.
    /// </summary>
    public void SetAction(Action<GameObject, bool> action)
    {
        m_Action = action;
    }

    /// <summary>
    /// スケールを見に行くオブジェクトを設定する.
    /// </summary>
    public void SetScaleObject(GameObject scaleObject)
    {
        m_ScaleObject = scaleObject;
    }

    /// <summary>
    /// Awake needs a parent transform, and it replaces any scale object set in the Inspector.
    /// </summary>
    void Awake()
    {
        // 最初はデフォルトで指定なし = 親を参照する.
        SetScaleObject(transform.parent.gameObject);
        // 初期化時は普通に毎回アクティブにする.
        SetAction((targetObject, isZero) => { targetObject.SetActive(!isZero); });
    }

    void Update()
    {
        if (m_Action == null) return;

        var scale = m_ScaleObject.transform.localScale;
        // Squared values are compared to avoid a square root: with the default 0.0005 the limit is
        // 2.5e-7, so a scale of 0.0002 on every axis (sqrMagnitude 1.2e-7) counts as zero.
        var zeroFlag = scale.sqrMagnitude <= m_ZeroValue * m_ZeroValue;

        // ゼロフラグが変化していないならスキップする.
        if (zeroFlag == m_LastZeroFlag) return;

        // Action を全て呼ぶ.
        for (int i = 0; i < m_TargetObjectList.Count; i++)
        {
            m_Action(m_TargetObjectList[i], zeroFlag);
        }

        m_LastZeroFlag = zeroFlag;
    }
}
