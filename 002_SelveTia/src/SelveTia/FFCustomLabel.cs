/*
 * Wraps an NGUI UILabel and registers it with FFUIControllManager under m_labelIndex in Awake,
 * unregistering by that index in OnDestroy. Awake applies the inspector text m_textString only if
 * SetText has not run yet. The formatting helpers all go through SetText.
 */
using UnityEngine;

namespace SelveTia
{
	[ExecuteInEditMode]
	public class FFCustomLabel : MonoBehaviour 
	{
        /// <summary>
        /// Set by SetText so Awake does not overwrite text that was assigned before it.
        /// </summary>
        private bool m_isFirstSetting = false;

        public UILabel m_text;
        public string m_labelIndex = string.Empty;                  // 레이블을 나타내는 인덱스
        public string m_textString = string.Empty;
        bool m_isAddUIManager = false;
		public void Awake()
		{
	        if(null != NsSingletonBehaviour<FFUIControllManager>.instance)
	        {
	            m_isAddUIManager = true;
	            NsSingletonBehaviour<FFUIControllManager>.instance.AddLabel(this);
	        }

	        if(m_textString != null && m_textString != string.Empty && m_isFirstSetting == false)
	        {
	            SetText(m_textString);
	        }
		}
		
		public void OnDestroy()
		{
	        if(m_isAddUIManager)
	        {
	            NsSingletonBehaviour<FFUIControllManager>.instance.RemoveCustomLabel(m_labelIndex);
            }
		}
		
		private void Update()
		{
			
		}
		
		//------------------------------------------------------------------
		// 레이블 정보 설정.
		//------------------------------------------------------------------
		public void SetText(string text)
		{
	        m_isFirstSetting = true;
	        if(text == null)
	        {
	            Debug.Log("text is null");
	            // Null text leaves the label unchanged, but the flag above is still set.
	            return;
	        }
			m_text.text = text;
		}

		public void SetArgument(params object[] args)
		{
			// Uses the label's current text as the format string. "{0}/{1}" with (3, 5) becomes
			// "3/5", and a second call formats that result, which has no placeholders left.
			SetText(string.Format(m_text.text, args));
		}
		
		public void SetTextArgument(string text, params object[] args)
		{
			SetText(string.Format(text, args));
		}
		
		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}
		
		//----------------------------------------------------------
		// 정보를 얻어옵니다.
		//----------------------------------------------------------
		public string GetText()
		{
			if(m_text == null)
				return null;
			return m_text.text;
		}
		
		public Color color
		{
			get
			{
				return m_text.color;
			}
			set
			{
				m_text.color = value;
			}
		}
	}
}
