/*
 * Base of the gradient components on a UI graphic. Start gives GradientMat to the object's
 * Graphic to draw with; Start and every Update call UpdateGradient, which the subclasses override
 * to send their values to the material, in edit mode as well as play mode.
 */
using UnityEngine;
using UnityEngine.UI;
namespace BELLERIA.Graphics
{
    [ExecuteInEditMode]
    public class FDGradientUI : MonoBehaviour
    {

        public Material GradientMat;


        protected virtual void Start()
        {
            Graphic graphic = GetComponent<Graphic>();
            if (graphic != null && GradientMat != null)
            {
                graphic.material = GradientMat;
            }
            UpdateGradient();
        }

        protected virtual void Update()
        {
            UpdateGradient();
        }

        protected virtual void UpdateGradient()
        {
        }

    }

}
