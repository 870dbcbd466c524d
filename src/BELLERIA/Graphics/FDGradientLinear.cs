/*
 * Sends a gradient angle to the material, corrected so the line keeps its intended slant when the
 * object is scaled unevenly in x and y.
 */
using UnityEngine;
namespace BELLERIA.Graphics
{
    [ExecuteInEditMode]
    public class FDGradientLinear : FDGradient
    {

        public float Angle;





        protected override void UpdateGradient()
        {

            base.UpdateGradient();

            if (GradientMat != null)
            {
                // Equal scales need no correction. Otherwise the tangent is multiplied by x/y:
                // Angle 45 with scale (2,1) becomes atan(2) ≈ 63.43°. Atan returns values between
                // -90° and 90°, so 135 becomes about -63.43°.
                if (transform.localScale.x == transform.localScale.y)
                {
                    GradientMat.SetFloat("_Angle", Angle);

                }
                else
                {
                    //(tana/1)*100000=(tanA/1)*2*(100000/2)
                    float radian = Mathf.Atan(Mathf.Tan(Angle * Mathf.Deg2Rad) * transform.localScale.x / transform.localScale.y);
                    float angle = radian * Mathf.Rad2Deg;

                    GradientMat.SetFloat("_Angle", angle);
                }

            }

        }





    }

}
