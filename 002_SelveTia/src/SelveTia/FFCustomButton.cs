/*
 * A button component that registers itself with FFUIControllManager under m_buttonIndex and finds
 * its FFCustomLabel child. On click it sends a named message to m_target unless the button is
 * disabled or the manager blocks it. SetEnable, blockClick and questActive act separately.
 * m_enable gates clicks and the white or grey tint, blockClick only changes the tint, and
 * questActive hides the object while respecting the visibility last set through SetActive. Because
 * of ExecuteInEditMode, Start and Update also run in the editor.
 */
using UnityEngine;

namespace SelveTia
{
	[ExecuteInEditMode]
	public class FFCustomButton : MonoBehaviour 
	{
	    /// <summary>
	    /// Set only when registration was attempted, so OnDestroy unregisters only in that case.
	    /// </summary>
	    protected bool m_addUiManager = false;
	    /// <summary>
	    /// Slot returned by AddButton, which tells apart buttons sharing one m_buttonIndex. It is
	    /// -1 when the index is empty at Start, so the index must be set before Start.
	    /// </summary>
	    public int m_sameButtonArrayIndex = 0;

		public void Start()
		{
	        if(null != NsSingletonBehaviour<FFUIControllManager>.instance)
	        {
	            m_addUiManager = true;
	            m_sameButtonArrayIndex = NsSingletonBehaviour<FFUIControllManager>.instance.AddButton(this);
	        }
	        
	        if (gameObject.GetComponent<UIButtonScale>() == null)
            {
                gameObject.AddComponent<UIButtonScale>();
            }
            
            if (m_text == null)
            {
                // The loop does not break, so when several children carry an FFCustomLabel, the
                // last one found wins.
                for (int n = 0; n < gameObject.transform.childCount; n++)
                {
                    Transform childTransform = gameObject.transform.GetChild(n);
                    FFCustomLabel _tmpTextObj = childTransform.GetComponent<FFCustomLabel>();
                    if (_tmpTextObj != null)
                    {
                        m_text = _tmpTextObj;
                    }
                }
            }
		}
		
		public void OnDestroy()
		{
		    if(m_addUiManager)
		    {
		        NsSingletonBehaviour<FFUIControllManager>.instance.RemoveCustomButton(this);
		    }
		}

		void Update()
		{
            // Repeats the Start search every frame while no label is set, which picks up a label
            // child that appears later.
            if (m_text == null)
            {
                for (int n = 0; n < gameObject.transform.childCount; n++)
                {
                    Transform childTransform = gameObject.transform.GetChild(n);
                    FFCustomLabel _tmpTextObj = childTransform.GetComponent<FFCustomLabel>();
                    if (_tmpTextObj != null)
                    {
                        m_text = _tmpTextObj;
                    }
                }
            }
		}
		
		/// <summary>
		/// m_enable gates OnClick and the tint. m_active remembers the last SetActive value for
		/// questActive.
		/// </summary>
		protected bool m_enable = true;
		bool m_active = true;

		//---------------------------------------------------------
		// 변수들.
		//---------------------------------------------------------
		public bool m_playButtonSound = true;
		public GameObject m_target;									// 클릭 시 호출하고 싶은 오브젝트
		public string m_functionName = string.Empty;				// 호출하고 싶은 오브젝트 함수
		
		public bool m_perfectPixel = false;							// 픽셀에 딱 맞게 만들어주는 변수
		public string m_backgroundName = string.Empty;				// 배경 스프라이트 이름
		public UISprite m_background;								// 배경
	    
	    public FFCustomLabel m_text;                                // 텍스트
	    public string m_buttonIndex;                                // 버튼을 구별하기 위한 인덱스
	    
	    public BoxCollider m_collider;
	    
		public virtual void RefreshProperty()
		{
			if(m_perfectPixel)
			{
				// One-shot flag: it resets itself after applying pixel-perfect sizing to the
				// background once.
				m_perfectPixel = false;
				// 픽셀 퍼펙트로 배경을 설정합니다.
				m_background.MakePixelPerfect();
			}
            // "0" is treated as no index. An empty index makes AddButton return -1, so the button
            // is not registered.
            if(m_buttonIndex == "0")
            {
                m_buttonIndex = string.Empty;
            }
            
            if(m_collider != null)
            {
                // Resizes the collider to the background's width and height. Its z size becomes 0
                // because the new Vector3 starts at zero.
                if(m_collider.size.x != m_background.width || m_collider.size.y != m_background.height)
                {
                    Vector3 t = new Vector3();
                    t.x = m_background.width;
                    t.y = m_background.height;
                    m_collider.size =t;
                }   
            }
		}
		
		//---------------------------------------------------------
		// 클릭했을 때.
		//---------------------------------------------------------
		void OnClick()
		{
		    // A disabled button, or one blocked by the manager's block state, ignores the click
		    // without sending anything.
		    if(m_enable == false)
		        return;
	        if(NsSingletonBehaviour<FFUIControllManager>.instance.IsBlockButton(m_buttonIndex))
		        return;
		    ClickButtonMsg(m_buttonIndex);
		}
		
		//---------------------------------------------------
		// 버튼 눌렀을 때.
		//---------------------------------------------------
		public virtual void PressButtonMsg(string index)
		{
			
		}
		
		//---------------------------------------------------
		// 버튼 놓았을 때.
		//---------------------------------------------------
		public virtual void ReleaseButtonMsg(string index)
		{
			
		}
		
		//---------------------------------------------------
		// 버튼 클릭했을 때.
		//---------------------------------------------------
		public virtual void ClickButtonMsg(string index)
		{
	        if(null == m_target)
	            return;
			// Uses Unity's default SendMessage options, which log an error when no receiver
			// exists. Send passes the button's object and tolerates a missing receiver.
			m_target.SendMessage(m_functionName);
		}
		
		//---------------------------------------------------
		// 버튼이랑 상관없이 보낼 수 있게...?
		//---------------------------------------------------
		public bool Send()
		{
			// Returns false when either the function name or the target is missing, and logs the
			// name when the target is absent.
			if(string.IsNullOrEmpty(m_functionName))
				return false;
	        
	        if(m_target == null)
	            Debug.Log(m_functionName);
			if(m_target == null)
				return false;
			
			m_target.SendMessage(m_functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			return true;
		}
		
		//---------------------------------------------------
		// 활성화/비활성화 함수들..
		//---------------------------------------------------
		public void SetActive(bool active)
		{
			// Recorded so questActive can restore only buttons that were meant to be visible.
			m_active = active;
			gameObject.SetActive(active);
		}
		
		public void SetEnable(bool enable)
		{
	        if(m_text == null)
	        {
                 Debug.Log(m_buttonIndex);
                 Debug.Log(gameObject.transform.parent.name);
	        }
            m_enable = enable;
			// Requires a Collider on the same object. Clickability and tint change together.
			this.GetComponent<Collider>().enabled = enable;
			
			if(enable)
			{
				m_background.color = Color.white;
				if(m_text != null)
					m_text.m_text.color = Color.white;	
			}
			else
			{
				// The grey of 0.4 matches the one blockClick uses.
				m_background.color = new Color(0.4f, 0.4f, 0.4f);
				if(m_text != null)
					m_text.m_text.color= new Color(0.4f, 0.4f, 0.4f);
			}
		}
		
		public bool blockClick
		{
			set
			{
				if(value)
				{
					m_background.color = new Color(0.4f, 0.4f, 0.4f);
					if(m_text != null)
						m_text.m_text.color = new Color(0.4f, 0.4f, 0.4f);
				}
				else
				{
					// Unblocking restores white only for an enabled button, so a disabled one
					// stays grey.
					if(m_enable)
					{
						m_background.color = Color.white;
						if(m_text != null)
							m_text.m_text.color = Color.white;
					}
				}
			}
		}
		
		public bool questActive
		{
			set
			{
				if(value)
					gameObject.SetActive(false);
				else
				{
					// Clearing questActive re-shows the object only if the last SetActive call was
					// true.
					if(m_active)
						gameObject.SetActive(true);
				}
			}
		}
		
		//---------------------------------------------------
		// Enable 정보를 얻어옵니다.
		//---------------------------------------------------
		public bool IsEnable()
		{
			return m_enable;
		}
		
		//---------------------------------------------------
		// Text 정보를 얻어옵니다.
		//---------------------------------------------------
		public string GetText()
		{
			// Returns an empty string when there is no label, whereas FFCustomLabel.GetText
			// returns null.
			if(m_text == null)
				return string.Empty;
			if(m_text.m_text == null)
				return string.Empty;
			return m_text.m_text.text;
		}
	}
}
