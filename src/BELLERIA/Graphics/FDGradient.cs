/*
 * Base of the gradient components on a renderer. GradientMat is the gradient material (the
 * renderer's own when none is set); Start and every Update call UpdateGradient, which the
 * subclasses override to send their values to the material, in edit mode as well as play mode.
 */
using UnityEngine;
namespace BELLERIA.Graphics
{
    [ExecuteInEditMode]
    public class FDGradient : MonoBehaviour
    {

        public Material GradientMat;


        protected virtual void Start()
        {
            UpdateGradient();
        }

        protected virtual void Update()
        {
            UpdateGradient();
        }

        protected virtual void UpdateGradient()
        {

            if (GradientMat == null)
            {
                Renderer r = GetComponent<Renderer>();
                if (r != null)
                {
                    GradientMat = r.sharedMaterial;
                }
            }

        }

    }

}
