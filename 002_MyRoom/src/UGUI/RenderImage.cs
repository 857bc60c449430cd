/*
 * Shows a chosen GameObject inside a RawImage by rendering it with its own off-screen camera into
 * a RenderTexture. Assigning targetObject rebuilds the texture and camera through Recreate and
 * parents the object under that camera. Assigning null, or destroying this component, tears them
 * down through Delete. Awake must run first so that rawImage is set before either path uses it.
 */
using System ;

using UnityEngine ;

using UnityEngine.UI ;

namespace UGUI {
	/*! @class RenderImage
		@brief UGUIにより揃画像の表示処理クラス
		@details
		RenderCameraとRenderTextureの２つのオブジェクトを対に表示する。
	*/	
	[RequireComponent(typeof(RawImage))]
	public class RenderImage : MonoBehaviour {
	

		// --------------------
		// インスペクタ編集パラメータ
		[SerializeField]
		protected RawImage _rawImage = null;	// レンダリング適応ターゲット
	
		protected virtual RawImage rawImage {
			get { return _rawImage; }
			private set { _rawImage = value;}				
		}

		// --------------------
		//! 制作したレンダーテクスチャ
		protected virtual RenderTexture renderTex{ get;set;}

		//! レンダーの描画先UseLayer
		protected virtual Camera renderCamera{ get;set;}
	

		// --------------------
		// 表示したいターゲットオブジェクト
		protected GameObject _targetObject = null;
	
		public virtual GameObject targetObject {
			get {return _targetObject;}
			set {
			
				if ( value ) {
					_targetObject = value;

					Recreate();
					// worldPositionStays is false, so the target keeps its local position values
					// relative to the camera. To appear, it must lie within the 0 to 10 clip range
					// and the 2-unit-tall orthographic view.
					value.transform.SetParent (renderCamera.transform, false);
				}else {
					_targetObject = null;
					Delete();
				}

			}
		}// public GameObject targetObject

		//! Awake
		protected virtual void Awake(){


			if(rawImage == null){ 
				rawImage = GetComponent<RawImage>(); 
			}


		}//protected virtual void Awake()

		//! 破棄時に通る
		protected virtual void OnDestroy()
		{
			Delete(); 
		}//protected virtual void OnDestroy()

		// -----------------
		// 生成
		protected virtual void Recreate(){
			Delete();

			// ---------------
			// レンダー制作
			renderTex = new RenderTexture( 256, 256, 24, RenderTextureFormat.ARGB32 );

			renderCamera = new GameObject(String.Format("{0}_Stage3D_Camera",this.name)).AddComponent<Camera>();;
			renderCamera.transform.position = new Vector3(300000f,0f,0f);

			renderCamera.targetTexture = renderTex;
			renderCamera.orthographicSize = 1f;
			renderCamera.clearFlags = CameraClearFlags.Color;
			renderCamera.backgroundColor = Color.clear;
			renderCamera.nearClipPlane = 0f ;
			renderCamera.farClipPlane = 10f; 
			// Only objects on this component's layer are drawn; layer 5, for example, gives mask
			// 32. SetParent does not change the target's layer.
			renderCamera.cullingMask = 1 << this.gameObject.layer;
			renderCamera.orthographic = true;
			renderTex.Create();
			rawImage.texture = renderTex; 


		}//protected virtual void Recreate

		//! 現在使われたデータを破棄する。破棄する必要のない情報は継続して利用する。
		protected virtual void Delete(){
			if ( renderTex ) {
				renderTex.Release();
				Destroy(renderTex);
				renderTex = null;
			}
			if ( renderCamera ) {
				// Destroying the camera's GameObject also destroys its children, including any
				// previous target still parented under it.
				Destroy(renderCamera.gameObject);
				renderCamera = null;
			}
			rawImage.texture = null; 
		}//protected virtual void Delete()
	}// public class RenderImage : MonoBehaviour
}// namespace UGUI
