/*
 * NGUI button that, on a valid click, plays a short squash tween on X then Y and fires its onClick
 * handlers only when the tween ends. UIButton.current stays set during the tween, so clicks on
 * other buttons are ignored until it finishes.
 */
using UnityEngine;
using DG.Tweening;

[AddComponentMenu("NGUI/Interaction/NsUIButton")]
public class NsUIButton : UIButton
{
	protected override void OnClick()
	{
		if (UIButton.current == null && isEnabled &&
			UICamera.currentTouchID != -2 && UICamera.currentTouchID != -3)
		{
			UIButton.current = this;
			Sequence mySequence = DOTween.Sequence();
			// Six 0.03-second steps give a 0.18-second animation; SetUpdate(true) keeps it running
			// when Time.timeScale is zero.
			mySequence.Append(transform.DOScaleX(1.2f, 0.03f));
			mySequence.Append(transform.DOScaleX(0.8f, 0.03f));
			mySequence.Append(transform.DOScaleX(1.0f, 0.03f));

			mySequence.Append(transform.DOScaleY(1.2f, 0.03f));
			mySequence.Append(transform.DOScaleY(0.8f, 0.03f));
			mySequence.Append(transform.DOScaleY(1.0f, 0.03f));
			mySequence.OnComplete(() =>
				{
					EventDelegate.Execute(this.onClick);
					UIButton.current = null;
				}).SetUpdate(true);

			// The sound plays right away, before the delayed onClick.
			NsAudioManager.instance.PlaySFX("Sound/U_Menu_Click_20", 1f);
		}
	}
}
