/*
 * UI form of the linear gradient. The angle correction uses the RectTransform's width and height
 * instead of the scale, so the component must sit on a RectTransform.
 */
using UnityEngine;
namespace BELLERIA.Graphics
{
    [ExecuteInEditMode]
    public class FDGradientLinearUI : FDGradientUI
    {

        public float Angle;





        protected override void UpdateGradient()
        {

            base.UpdateGradient();

            if (GradientMat != null)
            {
                var currentRectTransform = transform as RectTransform;
                // Example: Angle 30 on a 200×100 rect gives atan(tan 30° × 2) ≈ 49.1°. Atan2 keeps
                // the quadrant, so Angle 150 gives about 130.9°.
                if (currentRectTransform.rect.width == currentRectTransform.rect.height)
                {
                    GradientMat.SetFloat("_Angle", Angle);
                }
                else
                {
                    //(tana/1)*100000=(tanA/1)*2*(100000/2)
                    float radian = Mathf.Atan2(Mathf.Sin(Angle * Mathf.Deg2Rad) * currentRectTransform.rect.width, Mathf.Cos(Angle * Mathf.Deg2Rad) * currentRectTransform.rect.height);
                    float angle = radian * Mathf.Rad2Deg;

                    GradientMat.SetFloat("_Angle", angle);
                }
            }

        }





    }

}
