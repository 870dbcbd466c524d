/*
 * Adds a centre point to the base gradient. After the base update it copies the point into the
 * material's _CenterX and _CenterY floats, in edit mode as well as play mode.
 */
using UnityEngine;
namespace BELLERIA.Graphics
{
    [ExecuteInEditMode]
    public class FDGradientAngle : FDGradient
    {

        public Vector2 Center = new Vector2(0.5f, 0.5f);


        protected override void UpdateGradient()
        {

            base.UpdateGradient();

            if (GradientMat != null)
            {

                GradientMat.SetFloat("_CenterX", Center.x);
                GradientMat.SetFloat("_CenterY", Center.y);

            }

        }





    }

}
