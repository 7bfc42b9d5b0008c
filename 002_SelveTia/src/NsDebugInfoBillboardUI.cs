/*
 * Debug label that follows one weakly referenced game object on screen and prints its diagnostic
 * values. Update blanks the text when the debug info manager's drawDebugCollider flag is off.
 * Otherwise it rebuilds the text through RenderInfo, which chooses a renderer by the target's
 * gameObjectType. Each renderer clears the shared StringBuilder, appends "label : value" lines and
 * copies the result into the Text. LateUpdate then moves both anchors to the target's viewport
 * position. Initialize must run after Awake, as the manager does, to supply the target.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;

/// DebugInfoBillboard UI 중앙 캔버스에 배치
/// 화면에 표시되는 빌보드 UI 타입별 정보 표시 클래스
/// Canvas : world space
public class NsDebugInfoBillboardUI : MonoBehaviour
{
    private Text _debugText;
    /// <summary>
    /// Reused every frame; each renderer empties it first instead of allocating a new builder.
    /// </summary>
    private StringBuilder _drawText;

    private RectTransform _myTransform;

    /// <summary>
    /// Offset applied only to character and NPC labels, moving their text 100 right and 20 up from
    /// the anchor point.
    /// </summary>
    private Vector2 _charFixedPosition;

    protected NsBaseObject target { get { return null == _target ? null : (_target.Target as NsBaseObject); } }
    /// <summary>
    /// Weak reference, so the label does not keep its target alive.
    /// </summary>
    private System.WeakReference _target;
    private void Awake()
    {
        _drawText = new StringBuilder();
        _debugText = GetComponent<Text>();
        _debugText.alignment = TextAnchor.MiddleLeft;

        // UI object position
        _myTransform = GetComponent<RectTransform>();
        _myTransform.anchoredPosition.Set(0f, 0f);
        _charFixedPosition = new Vector2(100, 20);
    }

    public void Initialize(NsBaseObject targetObject)
    {
        _target = new System.WeakReference(targetObject);
        // Clears any previous offset; character labels receive the fixed offset again on their
        // next render.
        _myTransform.anchoredPosition = Vector2.zero;
    }

    private void Update()
    {
        // With the flag off the label stays empty but still follows the target in LateUpdate.
        if (false == NsSingletonManaged<NsDebugInfoManager>.instance.drawDebugCollider)
        {
            _debugText.text = string.Empty;
            return;
        }

        RenderInfo();
    }

    private void LateUpdate()
    {
        NsCamera cameraObject = NsSingletonBehaviour<NsCameraManager>.instance.currCamera;

        if (null != cameraObject)
        {
            // Only anchors are changed, so the anchoredPosition offset set while rendering still
            // applies on top of this point.
            var fPosition = (Vector2)cameraObject.unityCamera.WorldToViewportPoint(target.position);
            _myTransform.anchorMin = fPosition;
            _myTransform.anchorMax = fPosition;
        }
    }

    /// <summary>
    /// DrawText("ID", "12") appends "ID : 12" followed by a newline.
    /// </summary>
    private void DrawText(string label, string value)
    {
        _drawText.AppendFormat("{0} : {1}\n", label, value);
    }

    /// <summary>
    /// Characters and NPCs share one renderer. For any other type nothing is rebuilt, so the Text
    /// keeps whatever it last showed.
    /// </summary>
    private void RenderInfo()
    {
        if (target.gameObjectType == GameObjectType.Character)
        {
            RenderCharacterInfo();
        }
        else if (target.gameObjectType == GameObjectType.NPC)
        {
            RenderCharacterInfo();
        }
        else if (target.gameObjectType == GameObjectType.WorldObject)
        {
            RenderWorldObjectInfo();
        }
        else if (target.gameObjectType == GameObjectType.Collider)
        {
            RenderTriggerInfo();
        }
        else if (target.gameObjectType == GameObjectType.Projectile)
        {
            RenderProjectileInfo();
        }
    }
    /// <summary>
    /// The target is cast with as, and the lines come out as ID, TEAM, STATE, ANIMATION and AI,
    /// then one line per status.
    /// </summary>
    private void RenderCharacterInfo()
    {
        var character = target as NsCharacterObject;

        // Clear
        _drawText.Remove(0, _drawText.Length);

        // GameID
        DrawText("ID", character.gameID.ToString());

        // Team
        DrawText("TEAM", character.teamType.ToString());

        // State
        DrawText("STATE", character.stateManager.GetCurrStateType().ToString());

        // Animation
        DrawText("ANIMATION", character.aniManager.GetCurrAniIndex().ToString());

        // AI
        DrawText("AI", character.property.aiPrefabName);

        // Enum.GetValues covers every StatusType member, so a new member adds a line here with no
        // code change; Enum.GetName supplies its identifier as the label.
        foreach (var type in Enum.GetValues(typeof(StatusType)))
        {
            var str = Enum.GetName(typeof(StatusType), type);
            var value = character.GetStatusValue((StatusType)type);

            DrawText(str, value.ToString());
        }

        // Text
        _debugText.text = _drawText.ToString();
        // Set after the text so the character label sits at the fixed offset from the anchor.
        _myTransform.anchoredPosition = _charFixedPosition;
    }

    private void RenderTriggerInfo()
    {
        var trigger = target as NsCollider;

        // Clear
        _drawText.Remove(0, _drawText.Length);

        // GameID
        DrawText("ID", trigger.gameID.ToString());

        // Team
        DrawText("TEAM", trigger.teamType.ToString());

        // The collider's gameID is cast to uint and matched against triggers' genPointID. When
        // nothing matches, only ID and TEAM are shown.
        var triggers = NsSingletonManaged<NsTriggerManager>.instance.GetTriggerActions((uint)trigger.gameID);

        if (null != triggers)
        {
            for (int i = 0; i < triggers.Count; ++i)
            {
                DrawText("Trigger", triggers[i].actionType.ToString());

                // Each action's type line is followed by any detail line for that action, so the
                // detail stays grouped under its trigger line.
                RenderTriggerActionInfo(triggers[i]);
            }
        }

        _debugText.text = _drawText.ToString();
    }

    /// <summary>
    /// Only Buff actions add a line: the memo of the buff group script they point to. A missing
    /// script adds nothing.
    /// </summary>
    private void RenderTriggerActionInfo(NsBaseTriggerAction action)
    {
        switch (action.actionType)
        {
            case TriggerActionType.Buff:
                NsBuffTriggerAction triggerAction = action as NsBuffTriggerAction;
                NsBuffGroupScript buffScript = NsSingletonManaged<NsScriptManager>.instance.GetBuffGroupScript(triggerAction.buffGroupIndex);

                if (null != buffScript)
                {
                    DrawText("Action", buffScript.memo);
                }

                break;
        }
    }

    /// <summary>
    /// Shows only the projectile's ID and its control type.
    /// </summary>
    private void RenderProjectileInfo()
    {
        var projectile = target as NsProjectileObject;

        // Clear
        _drawText.Remove(0, _drawText.Length);

        // GameID
        DrawText("ID", projectile.gameID.ToString());

        DrawText("ControllType", projectile.property.controllType.ToString());

        _debugText.text = _drawText.ToString();
    }

    private void RenderWorldObjectInfo()
    {
        var worldObject = target as NsWorldObject;

        // Clear
        _drawText.Remove(0, _drawText.Length);

        // GameID
        DrawText("ID", worldObject.gameID.ToString());

        // Team
        DrawText("TEAM", worldObject.teamType.ToString());

        // AnimationIndex
        DrawText("ANMATION", worldObject.aniManager.GetCurrAniIndex().ToString());

        DrawText("NAME", worldObject.property.name);

        DrawText("STATE", worldObject.stateManager.GetCurrStateType().ToString());

        _debugText.text = _drawText.ToString();

        // The yellow color stays on the Text component; the other renderers do not set a color.
        _debugText.color = Color.yellow;
    }
}
