/*
 * Shows a monster model in the pet viewer, loading it from an asset bundle without blocking the
 * caller. InitModelNoWait runs InitTask on a new child object that hosts the coroutine. InitTask
 * replaces any earlier model, then places the instance under the model root. Offset and scale
 * apply only to loads started after SetYCorrection or SetScale.
 */
using System.Collections;
using UnityEngine;

public class MonsterViewer : PetViewer
{
	float m_YCorrection;
	float m_Scale;

	/// <summary>
	/// Reference scale: particles are multiplied by m_Scale / SCALE_RATE, so SetScale(200) halves
	/// their start speed, size and gravity, while the default 400 leaves them unchanged.
	/// </summary>
	const float SCALE_RATE = 400f;
	protected override void Awake()
	{
		base.Awake();
		m_ModelRoot.transform.parent.position = new Vector3(0f, -6553600f, 0f);
		m_YCorrection = 0f;
		m_Scale = SCALE_RATE;
	}

	MonoBehaviour m_CoroutineObj = null;
	public void InitModelNoWait(string modelPath)
	{
		// Destroying the old host stops its coroutine, so an earlier load cannot finish after a
		// newer one starts.
		if (m_CoroutineObj != null)
		{
			Destroy(m_CoroutineObj.gameObject);
			m_CoroutineObj = null;
		}
		GameObject coObj = new GameObject(nameof(CoroutineManager));
		m_CoroutineObj = coObj.AddComponent<CoroutineManager>();
		m_CoroutineObj.transform.parent = this.transform;
		m_CoroutineObj.StartCoroutine(InitTask(modelPath));
	}

	public IEnumerator InitTask(string modelPath)
	{
		bool enableModel = true;

		if (m_Model != null)
		{
			// Keeps the old model's active state for the new one; stays true when there was no
			// model.
			enableModel = m_Model.gameObject.activeSelf;
			Destroy(m_Model);

			if (m_Mat != null)
			{
				Destroy(m_Mat);
			}
		}
		m_Model = null;
		m_Mat = null;

		m_ModelPath = modelPath;

		string errText = string.Empty;
		UnityEngine.Object modelRes = null;
		yield return AssetBundleManager.LoadResourceStart((err, res) => { errText = err; modelRes = res; }, modelPath, AssetBundleManager.UnloadTiming.SceneLoad, AssetBundleManager.LOAD_PRIORITY.NORMAL);

		// If the load fails, modelRes stays null and m_Model stays null.
		if (modelRes != null)
		{
			m_Model = GameObject.Instantiate(modelRes) as GameObject;
		}

		if (m_Model)
		{
			EnableModel = enableModel;

			m_Model.transform.parent = m_ModelRoot.transform;
			m_Model.transform.localEulerAngles = new Vector3(0f, 20f, 0f);
			m_Model.transform.localPosition = new Vector3(0, m_YCorrection, 0);

			var particles = m_Model.GetComponentsInChildren<ParticleSystem>();
			if (particles != null)
			{
				float scale = (m_Scale / SCALE_RATE);
				for (int i = 0; i < particles.Length; ++i)
				{
					particles[i].startSpeed *= scale;
					particles[i].startSize *= scale;
					particles[i].gravityModifier *= scale;
				}
			}

			m_Model.transform.localScale = new Vector3(m_Scale, m_Scale, m_Scale);

			//エフェクトの入れ散らかしがある為ここで再度初期化
			ShaderChange();

			m_AnimCom = m_Model.GetComponent<Animation>();
		}

		yield break;
	}

	public void SetYCorrection(float y)
	{
		m_YCorrection = y;
	}

	public void SetScale(float s)
	{
		m_Scale = s;
	}

	void OnDestroy()
	{
		if (m_CoroutineObj != null)
		{
			Destroy(m_CoroutineObj.gameObject);
			m_CoroutineObj = null;
		}
	}
}
