/*
 * A field mob that works as a mountable turret. At init it finds its barrel, seat and muzzle bones
 * and swaps the barrel's first material shader for one from avatargen.shaders. While boarded,
 * stick input turns the body in yaw and the barrel in pitch, and a countdown panel shows the
 * remaining time. Boarding loads limits by weapon ID and creates the panel, and Deplaning resets
 * the aim and destroys it.
 */
using UnityEngine;
using UGUI;
using UGUI.DungeonController;

namespace InstallationWeapon
{
	public class InstallationWeaponController : FieldPlayerController
	{
		private Transform _gunBarrelTrans;
		private Transform _seatTrans;
		private Transform _muzzleTrans;
		private Vector3 turningRot;
		private Vector3 gunBarrelRot;
		private float turningRotY;
		private bool isBoarding;

		private CountPanel timeCount;
		private float remainTimeSec;

		private Renderer gunBarrelRenderer;
		private Shader[] gunbarrelDefShader;

		#region ------◆ Properties ◆------
		public Transform gunBarrelTrans { get { return _gunBarrelTrans; } protected set { _gunBarrelTrans = value; } }
		public Transform seatTrans { get { return _seatTrans; } protected set { _seatTrans = value; } }
		public Transform muzzleTrans { get { return _muzzleTrans; } protected set { _muzzleTrans = value; } }

		/// <summary>
		/// Combines barrel pitch with body yaw from moveEndRot, with roll always zero.
		/// </summary>
		public Vector3 rotate { get { return new Vector3(gunBarrelRot.x, moveEndRot.y, 0); } }
		#endregion

		public WvWWeaponElement weaponInfo { get; protected set; }

		protected override void Awake()
		{
			base.Awake();
			turningRot = Vector3.zero;
			gunBarrelRot = Vector3.zero;
			deadAnimTime = 0;
		}

		public override bool InitMob(MobInfoResponsePacket response, Monster inMonster, MobManager mobMane)
		{
			bool result = base.InitMob(response, inMonster, mobMane);
			if (!result)
			{
				return false;
			}

			gunBarrelTrans = getBone("TR_Waepon");
			seatTrans = getBone("TOS_Rider01");
			muzzleTrans = getBone("S_Fire");

			MeshRenderer meshRenderer = gunBarrelTrans.gameObject.GetComponent<MeshRenderer>();
			if (meshRenderer != null)
			{
				// Only the first material is changed. It gets the shader of the same name from
				// avatargen.shaders, or the proxy light-probe shader when it has none.
				Material mat = meshRenderer.materials[0];
				if (mat != null)
				{
					if (mat.shader != null)
					{
						mat.shader = avatargen.shaders.GetShader(mat.shader.name);
					}
					else
					{
						mat.shader = avatargen.shaders.proxyLightProbesColorShader;
					}
				}
			}

			return result;
		}

		#region ------◆ SetPosition ◆------
		public override void SetPositionImmediate(Vector3 mpos, Vector3 mrot)
		{
			// While boarded, incoming position and rotation are ignored so they don't overwrite
			// the local aim.
			if (!isBoarding)
			{
				moveEndRot.y = mrot.y;
				transform.localRotation = Quaternion.Euler(moveEndRot);

				gunBarrelRot.x = mrot.x;
				if (_gunBarrelTrans != null)
				{
					_gunBarrelTrans.localRotation = Quaternion.Euler(gunBarrelRot);
				}
				transform.position = mpos;
				turningRot = mrot;
			}
		}
		#endregion

		#region ------◆ Rotate ◆------
		public void SetRotate(Vector2 inputVec)
		{
			// The dominant axis wins, so (0.8, 0.3) gives 0.64 > 0.09 and turns yaw right. Ties go
			// to pitch, and stick size doesn't affect speed.
			if (inputVec.x * inputVec.x > inputVec.y * inputVec.y)
			{
				AddRotate(inputVec.x > 0);
			}
			else
			{
				AddGunBarrelRotate(inputVec.y > 0);
			}
		}

		private void AddGunBarrelRotate(bool isPlus)
		{
			// Positive y decreases x. With rotateXSpeed 30 and deltaTime 0.02 the barrel moves 0.6
			// degrees per frame, clamped to the weapon's limits.
			gunBarrelRot.x += (isPlus ? -1 : 1) * (weaponInfo.rotateXSpeed * Time.deltaTime);
			gunBarrelRot.x = Mathf.Clamp(gunBarrelRot.x, weaponInfo.rotateXLowerLimit, weaponInfo.rotateXUpperLimit);
			_gunBarrelTrans.localRotation = Quaternion.Euler(gunBarrelRot);
		}

		private void AddRotate(bool isPlus)
		{
			// Yaw is kept as an offset so its limits are relative to the base facing. With rot 90
			// and an offset of 20, moveEndRot.y becomes 110.
			turningRotY += (isPlus ? 1 : -1) * (weaponInfo.rotateYSpeed * Time.deltaTime);
			turningRotY = Mathf.Clamp(turningRotY, weaponInfo.rotateYLowerLimit, weaponInfo.rotateYUpperLimit);
			moveEndRot.y = WvWObjectInfo.rot + turningRotY;
			transform.localRotation = Quaternion.Euler(moveEndRot);
		}
#endregion

		public void Boarding(int uniqueID, int lifeTime)
		{
			// If no weapon matches the ID, nothing below runs and the turret stays unboarded.
			weaponInfo = GlobalResources.GLOBAL_RESOURCES.wvwWeaponData.FindUniqueID(uniqueID);

			if (weaponInfo != null)
			{
				timeCount = UIUtil.CreateUI<CountPanel>("DPS_Status");
				UIManager.inst.mainUI.RegistEventIcon(EventIconGridType.Room, timeCount.gameObject);

				remainTimeSec = lifeTime;
				TimeCountPanelUpdate();
				isBoarding = true;
				moveEndRot.y = WvWObjectInfo.rot;
				transform.localRotation = Quaternion.Euler(moveEndRot);
				overheadPanel.UpdateDisplay();
			}
		}

		public void Deplaning()
		{
			isBoarding = false;
			// Zeroing the offsets means the next Boarding starts from the base facing.
			turningRotY = 0;
			gunBarrelRot = Vector3.zero;

			if (timeCount != null)
			{
				Destroy(timeCount.gameObject);
			}

			overheadPanel.UpdateDisplay();
		}

		public override void IsInHpBarViewDist(bool isIn)
		{
			// Keeps the HP bar hidden for the whole time the turret is boarded.
			base.IsInHpBarViewDist(!isBoarding && isIn);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			if (timeCount != null)
			{
				Destroy(timeCount.gameObject);
			}

			UIManager.mainMenuActive = true;
			fieldPlayer.UpdateAlphaTask = new System.Action<float, Shader>((alpha, shader) =>
			{
				return;
			});
		}

		protected override void updateCommonTask()
		{
			base.updateCommonTask();

			// Unscaled time keeps the countdown in real seconds whatever the timeScale. The cast
			// below truncates, so 59.7 shows as 59.
			remainTimeSec -= Time.unscaledDeltaTime;
			TimeCountPanelUpdate();
		}

		private void TimeCountPanelUpdate()
		{
			// Unity's bool check is also false for a destroyed panel, so this stays quiet after
			// Deplaning.
			if(timeCount)
				timeCount.countLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText((int)remainTimeSec, false).ToString();
		}
	}
}
