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
                // Angle 45 with scale (2,1) becomes atan(2) ≈ 63.43°. Atan2 keeps the quadrant, so
                // 135 becomes about 116.57°.
                if (transform.localScale.x == transform.localScale.y)
                {
                    GradientMat.SetFloat("_Angle", Angle);

                }
                else
                {
                    //(tana/1)*100000=(tanA/1)*2*(100000/2)
                    float radian = Mathf.Atan2(Mathf.Sin(Angle * Mathf.Deg2Rad) * transform.localScale.x, Mathf.Cos(Angle * Mathf.Deg2Rad) * transform.localScale.y);
                    float angle = radian * Mathf.Rad2Deg;

                    GradientMat.SetFloat("_Angle", angle);
                }

            }

        }





    }

}
