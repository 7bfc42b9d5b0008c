/*
 * Fits a camera's viewport to a centred 16:9 area, adding bars above and below or at the sides.
 */
using UnityEngine;

public class NsCameraUtil
{
	// 해상도 비율 대응 
	public static void AdjustCameraAspect(Camera targetCamera)
	{
		float baseAspect = (float)16 / 9;
		float currentAspect = (float)Screen.width / Screen.height;
		float scale_height = currentAspect / baseAspect;

		// On a screen narrower than 16:9, such as 4:3, the scale is 1.333 / 1.778 = 0.75, so the
		// viewport keeps full width, gets height 0.75 and sits at y = 0.125.
		if (scale_height < 1.0f)
		{
			Rect camerect = targetCamera.rect;

			camerect.width = 1.0f;
			camerect.height = scale_height;
			camerect.x = 0;
			camerect.y = (1.0f - scale_height) / 2.0f;

			targetCamera.rect = camerect;
		}
		else
		{
			// On a wider screen, such as 21:9, the scale is 1.3125, giving width ≈ 0.762 at x ≈
			// 0.119; an exact 16:9 screen also lands here and gets the full rect.
			float scalewidth = 1.0f / scale_height;

			Rect camerect = targetCamera.rect;

			camerect.width = scalewidth;
			camerect.height = 1.0f;
			camerect.x = (1.0f - scalewidth) / 2.0f;
			camerect.y = 0;

			targetCamera.rect = camerect;
		}
	}
}
