/*
 * Base for camera image effects that draw through a material built from the assigned shader. Start
 * turns the component off when the platform lacks image effect support, or when the shader is
 * missing or unsupported. The material is created on first use and destroyed in OnDisable.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [RequireComponent(typeof(Camera))]
    [AddComponentMenu("")]
    public class ImageEffectBase : MonoBehaviour
    {
        #region Variable

        public Shader shader;

        private Material m_Material;

        #endregion

        #region Mono

        protected virtual void Start()
        {
            // Disable if we don't support image effects
            if (!SystemInfo.supportsImageEffects)
            {
                enabled = false;
                return;
            }

            // Disable the image effect if the shader can't
            // run on the users graphics card
            if (!shader || !shader.isSupported)
                enabled = false;
        }

        protected Material material
        {
            get
            {
                // Unity's null check is also true for a destroyed object, so any access after
                // OnDisable builds a fresh material.
                if (m_Material == null)
                {
                    m_Material = new Material(shader);
                    // Keeps the runtime material out of the Hierarchy and out of saved scenes, so
                    // OnDisable has to destroy it by hand.
                    m_Material.hideFlags = HideFlags.HideAndDontSave;
                }
                return m_Material;
            }
        }

        protected virtual void OnDisable()
        {
            if (m_Material)
            {
                DestroyImmediate(m_Material);
            }
        }

        #endregion
    }
}
