/*
 * Debug options window toggled by a key, F3 by default, and drawn with IMGUI. It holds per-skill
 * immediate-cast flags and a mouse-direction flag that other code reads through IsImmediateSkill
 * and isUseMouseDirSkill. Each GUI pass writes the toggle states straight back into these fields.
 */
using UnityEngine;

/// <summary>
/// NsIngameOptionWindow
/// 거의 RND용이 될 인게임 옵션창, UI툴 준비 될때까지 
/// </summary>
public class NsIngameOptionWindow : NsSingletonBehaviour<NsIngameOptionWindow>
{
    /// <summary>
    /// Pixel margin between the window and the screen edges.
    /// </summary>
    private const int _margin = 150;

    public KeyCode _toggleKey = KeyCode.F3;
    private bool _isShow;

    private Rect _windowRect;

    private Rect _titleBarRect = new Rect(0, 0, 10000, 20);

    private enum SkillKeyName // 스킬 유효 범위, 스킬별 즉시 시전 여부 확인
    {
        /// <summary>
        /// Values start at 1 to line up with the flag indexes, which skip 0.
        /// </summary>
        W = 1,
        E,
        R,
        Space,
    }
    private bool[] _isImmediateSkill;
    private bool _isUseMouseDirSkill;

    private int _windowId = 2147483647;

    public NsIngameOptionWindow()
    {
        // Eleven slots with index 0 unused; all start false, meaning normal casting.
        _isImmediateSkill = new bool[11];
        SetImmediateSkill(false);
        _isUseMouseDirSkill = true;
    }

    public bool isUseMouseDirSkill
    {
        get { return _isUseMouseDirSkill; }
    }

    private GUIContent _immediateSkillAll = new GUIContent( "모두 즉시 시전" );
    private GUIContent _generalSkillAll = new GUIContent( "모두 일반 시전" );

    private void Update()
    {        
        if(Input.GetKeyDown( _toggleKey ))
        {
            _isShow = !_isShow;
        }
    }

    private void OnGUI()
    {
        if (_isShow == false)
            return;

        // Screen size is read once, the first time the window is shown, so a later resolution
        // change does not resize the window.
        if (_windowRect.width <= 0f)
        {
            // The width is half the screen minus the margin, centered. For example, at 1920x1080
            // the window is 810 wide at x=555, y=150 and 780 tall.
            float windowWidth = Screen.width / 2f - _margin;
            _windowRect = new Rect( Screen.width / 2f - windowWidth / 2f, _margin, windowWidth, Screen.height - _margin * 2 );
        }

        // The returned rect, which may have been dragged, is stored so the position persists.
        _windowRect = GUILayout.Window( _windowId, _windowRect, OptionWindow, "옵션창" );
    }

    private void OptionWindow( int windowID )
    {
        GUILayout.BeginHorizontal();
        // 0값은 정보가 없으니 1부터
        for (int i = 1; i < _isImmediateSkill.Length; i++)
        {
            // Indexes 1 to 4 get the names W, E, R and Space; for higher indexes Enum.GetName
            // returns null.
            string skillName = System.Enum.GetName( typeof( SkillKeyName ), i );
            _isImmediateSkill[i] = GUILayout.Toggle( _isImmediateSkill[i], skillName, GUILayout.ExpandWidth( false ) );
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        _isUseMouseDirSkill = GUILayout.Toggle( _isUseMouseDirSkill, "마우스방향 스킬 사용", GUILayout.ExpandWidth( false ) );
        GUILayout.EndHorizontal();

        GUILayout.Space( 30 );

        // 일괄 토글버튼
        GUILayout.BeginHorizontal();
        if(GUILayout.Button( _immediateSkillAll, GUILayout.Width( 200 ) ))
        {
            SetImmediateSkill( true );
        }
        if(GUILayout.Button( _generalSkillAll, GUILayout.Width( 200 ) ))
        {
            SetImmediateSkill( false );
        }
        GUILayout.EndHorizontal();

        // The window can be dragged only by its title bar strip.
        GUI.DragWindow( _titleBarRect );
    }

    private void SetImmediateSkill( bool isDirectUseSkill )
    {
        // Covers slot 0 as well.
        for (int i = 0; i < _isImmediateSkill.Length; i++)
            _isImmediateSkill[i] = isDirectUseSkill;
    }

    public bool IsImmediateSkill( int index )
    {
        // index must be 0 to 10, or an IndexOutOfRangeException is thrown.
        return _isImmediateSkill[index];
    }
}
