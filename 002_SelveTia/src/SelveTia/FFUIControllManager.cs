/*
 * Registry for custom buttons and labels. Each button key maps integer slots to buttons, so
 * several buttons can share one index, while each label key holds a single label. It also keeps a
 * global click block with one exempt button index, which FFCustomButton consults on click. Buttons
 * and labels add and remove themselves as they are created and destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SelveTia
{
    class FFUIControllManager : NsSingletonBehaviour<FFUIControllManager>
    {
	    //------------------------------------------------------
	    public class CustomButtonInfo
	    {
	        /// <summary>
	        /// Slot number mapped to button; slots come from AddButton and are 0 or greater.
	        /// </summary>
	        public Dictionary<int, FFCustomButton> _list = new Dictionary<int, FFCustomButton>();
	    }
        private Dictionary<string, CustomButtonInfo> m_customButtonList = new Dictionary<string, CustomButtonInfo>();
        private bool m_blockClick = false;
        /// <summary>
        /// Button index that still passes while clicks are blocked.
        /// </summary>
        public string m_noBlockButtonIndex = string.Empty;
        
        //------------------------------------------------------
        private Dictionary<string, FFCustomLabel> m_customLabelList = new Dictionary<string, FFCustomLabel>();
        
        object[] m_param = null;
        //---------------------------------------------------------
        public void SendMessage(FFCustomButton button)
        {
            // m_param is reset to null only when Send fails; GetParam returns it.
            if(button.Send() == true)
            {
                return ;
            }
            m_param = null;
        }
        
        public void BlockClick(bool block, string blockIndex = "")
        {
            // BlockClick(true, "ok") blocks every button except those indexed "ok".
            m_blockClick = block;
            
            m_noBlockButtonIndex = blockIndex;
        }
        
        public FFCustomButton GetCustomButton(string key, int sameButtonArrayIndex)
        {
            if(m_customButtonList.ContainsKey(key) == false)
            {
                Debug.Log(string.Format("ButtonManager GetButton is failed, [key={0}]", key));
                return null;
            }
            
            if(sameButtonArrayIndex == -1)
            {
                // Slot -1 means any active and enabled button under the key. If none qualifies,
                // execution falls through to the lookup below with -1.
                foreach(FFCustomButton button in m_customButtonList[key]._list.Values)
                {
                    if(button.isActiveAndEnabled == true)
                        return button;
                }
            }
            // The Dictionary indexer throws KeyNotFoundException for a slot that is not
            // registered.
            return m_customButtonList[key]._list[sameButtonArrayIndex];
        }
        
        public FFCustomLabel GetCustomLabel(string key)
        {
            if(m_customLabelList.ContainsKey(key) == false)
            {
                Debug.Log(string.Format("GetCustomLabel is failed, [key={0}]", key));
                return null;
            }
            return m_customLabelList[key];
        }
        
        //--------------------------------------------
        // 버튼 추가 / 삭제
        //--------------------------------------------
        //  return value : 버튼 안에서의 배열 인덱스
        //--------------------------------------------
        public int AddButton(FFCustomButton button)
        {
            // Buttons with no index are not registered, and -1 is returned as their slot.
            if(button.m_buttonIndex == null || button.m_buttonIndex == string.Empty)
                return -1;
                
            if(m_customButtonList.ContainsKey(button.m_buttonIndex))
            {
                
                // Finds the smallest free slot: with slots 0 and 2 taken, it returns 1.
                int arrayIndex = 0;
                while(true)
                {
                    if(m_customButtonList[button.m_buttonIndex]._list.ContainsKey(arrayIndex) == true)
                    {
                        arrayIndex++;
                        continue;
                    }
                    
                    break;
                }
                
                m_customButtonList[button.m_buttonIndex]._list.Add(arrayIndex, button);
                return arrayIndex;
            }
            else
            {
                CustomButtonInfo info = new CustomButtonInfo();
                info._list.Add(0, button);
                m_customButtonList.Add(button.m_buttonIndex, info);
            }
            // A key seen for the first time starts at slot 0.
            return 0;
        }
        
        public void AddLabel(FFCustomLabel label)
        {
	        // Unnamed labels are skipped. A duplicate key is logged and rejected, so the first
	        // label keeps it.
	        if(label.m_labelIndex == string.Empty)
                return;
            
            if(m_customLabelList.ContainsKey(label.m_labelIndex))
            {
                Debug.Log(string.Format("AddLabel! 키 중복!!key={0} LabelName = {1}", label.m_labelIndex, label.m_text.text));
                return;
            }
            m_customLabelList.Add(label.m_labelIndex, label);
        }
        
	    public void RemoveCustomButton(FFCustomButton button)
	    {
            if(button.m_buttonIndex == null || button.m_buttonIndex == string.Empty)
                return ;
            if(m_customButtonList.ContainsKey(button.m_buttonIndex) == false)
            {
                Debug.Log(string.Format("{0} Button is noHave!", button.m_buttonIndex));
                return;
            }
            
            // Removes by the slot stored on the button at registration.
            m_customButtonList[button.m_buttonIndex]._list.Remove(button.m_sameButtonArrayIndex);
            // Dropping an empty key means a later button with that index starts again at slot 0.
            if(m_customButtonList[button.m_buttonIndex]._list.Count <= 0)
            {
                m_customButtonList[button.m_buttonIndex]._list.Clear();
                m_customButtonList.Remove(button.m_buttonIndex);
            }
	    }
	    
	    public void RemoveCustomLabel(string labelIndex)
	    {
	        if(labelIndex == string.Empty)
	            return ;
	        if(m_customLabelList.ContainsKey(labelIndex) == false)
	        {
                Debug.Log(string.Format("{0} RemoveCustomLabel is noHave!", labelIndex));
                return;
	        }
	        m_customLabelList.Remove(labelIndex);
	    }
        
        //--------------------------------------------
        // 파라미터 정보를 받아옵니다.
        //--------------------------------------------
        public object[] GetParam()
        {
            return m_param;
        }
        
        public bool IsBlockButton(string buttonIndex)
        {
            if(m_blockClick == false)
                return false;
            // The exemption applies only while blocking is on; an empty exempt index also lets
            // empty-index buttons through.
            if(m_noBlockButtonIndex == buttonIndex)
                return false;
            return true;
        }
        
        public bool blockClick
        {
            // The setter changes only the flag and keeps the exempt index.
            set{ m_blockClick = value; }
            get{ return m_blockClick; }
        }
    }
}
