/*
 * Holds one input snapshot as two bit-flag sets over KeyDefine (keys pressed now and keys held),
 * plus a position and an attack target position. AddKey sets bits in both sets and ReleaseKey
 * clears them from both. ResetNowKey clears only the pressed-now set and position, so held keys
 * carry over. Value equality and Set both use the flags, the frame counter and position, but not
 * attackPos.
 */
using UnityEngine;

// キー入力情報
public class NsKeyEvent
{
    private KeyDefine	 	_nowDownKeyFlags;
    private KeyDefine		_holdingKeyFlags;	// 押し下げ中
    /// <summary>
    /// Reset, copied by Set and compared by ==.
    /// </summary>
    private ulong			_pushFrame;			// プレス状態持続フレーム

    // 押し下げキー
    public KeyDefine nowDownKeyFlags
    {
        get{return _nowDownKeyFlags;}
    }

    // 押し下げ中のキー
    public KeyDefine nowHoldingKeyFlags
    {
        get{return _holdingKeyFlags;}
    }

    // 位置情報
    public Vector3 position
    {
        get;
        set;
    }

    // 攻撃対象の位置
    public Vector3 attackPos
    {
        get;
        set;
    }

    // コンストラクタ
    public NsKeyEvent()
    {
        Reset();
    }

    public void Reset()
    {
        _nowDownKeyFlags = KeyDefine.KD_NONE;	// 現在押し下げキー情報
        _holdingKeyFlags = KeyDefine.KD_NONE;	// 押し下げ中のキー情報
        _pushFrame = 0;	// プレス状態の持続フレーム
        // attackPos is left as it is; only AddKey assigns it.
        position = Vector3.zero;
    }

    // 現在押し下げキー情報のみリセット
    public void ResetNowKey()
    {
        _nowDownKeyFlags = KeyDefine.KD_NONE;	// 現在押し下げキー情報
        position = Vector3.zero;
    }

    public override bool Equals(object obj)
    {
        // objがnullか、型が違うなら、等価でない
        if (obj == null)
        {
            return false;
        }

        NsKeyEvent keyEvent = obj as NsKeyEvent;
        // The cast to object skips the overloaded == so a failed cast is tested by reference.
        if ((object)keyEvent == null)
        {
            return false;
        }

        // このクラスのデータが等しければ、等価
        if (keyEvent == this)
        {
            return true;
        }

        return false;
    }

    public bool Equals(NsKeyEvent keyEvent)
    {
        // データが等しければ、等価
        if (keyEvent == this)
        {
            return true;
        }

        return false;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    // セット
    public void Set(NsKeyEvent keyEvent)
    {
        // attackPos is not copied, and a null argument throws on the first field read.
        _nowDownKeyFlags = keyEvent._nowDownKeyFlags;
        _holdingKeyFlags = keyEvent._holdingKeyFlags;
        position = keyEvent.position;
        _pushFrame = keyEvent._pushFrame;
    }

    // キー押し下げ
    public void AddKey(KeyDefine key, Vector3 targetPos = new Vector3())
    {
        // Flags accumulate: AddKey(KD_KEY_ATTACK) then AddKey(KD_KEY_SKILL0) leaves both bits set.
        _nowDownKeyFlags |= key;
        _holdingKeyFlags |= key;
        // Overwritten on every call, so the last key added decides it, and the default argument
        // gives Vector3.zero.
        attackPos = targetPos;
    }

    // キー離し
    public void ReleaseKey(KeyDefine key)
    {
        // ~key keeps every other bit, so a combined mask clears several keys at once.
        _nowDownKeyFlags &= ~key;
        _holdingKeyFlags &= ~key;
    }

    // キー押下
    public bool IsDownKey(KeyDefine key)
    {
        // True if any bit of key is set, so a combined mask means any of those keys.
        if ((_nowDownKeyFlags & key) != 0)
        {
            return true;
        }
        return false;
    }

    // 攻撃ボタン押下
    public bool IsInputAttack()
    {
        if ((_nowDownKeyFlags & KeyDefine.KD_KEY_ATTACK) != 0)
        {
            return true;
        }
        return false;
    }

    // スキル0ボタン押下
    public bool IsInputSkill0()
    {
        if ((_nowDownKeyFlags & KeyDefine.KD_KEY_SKILL0) != 0)
        {
            return true;
        }
        return false;
    }

    // スキル1ボタン押下
    public bool IsInputSkill1()
    {
        if ((_nowDownKeyFlags & KeyDefine.KD_KEY_SKILL1) != 0)
        {
            return true;
        }
        return false;
    }

    // 必殺技ボタン押下
    public bool IsInputSpecial()
    {
        if ((_nowDownKeyFlags & KeyDefine.KD_KEY_SPECIAL) != 0)
        {
            return true;
        }
        return false;
    }

    // マウス左ボタン押下
    public bool IsInputMouseLButton()
    {
        if ((_nowDownKeyFlags & KeyDefine.KD_MOUSE_LBUTTON) != 0)
        {
            return true;
        }
        return false;
    }

    // マウス右ボタン押下
    public bool IsInputMouseRButton()
    {
        if ((_nowDownKeyFlags & KeyDefine.KD_MOUSE_RBUTTON) != 0)
        {
            return true;
        }
        return false;
    }

    // キー押下中
    public bool IsHoldingDownKey(KeyDefine key)
    {
        if ((_holdingKeyFlags & key) != 0)
        {
            return true;
        }
        return false;
    }

    //--------------------------------------------------------------------------
    // 演算子のオーバーロード
    public static bool operator == (NsKeyEvent keyEvent0, NsKeyEvent keyEvent1)
    {
        // Also covers both arguments being null.
        if (ReferenceEquals(keyEvent0, keyEvent1))
        {
            return true;
        }
        // The casts keep these null checks from re-entering this operator.
        if ((object)keyEvent0 == null || (object)keyEvent1 == null)
        {
            return false;
        }

        // All four fields must match; attackPos is ignored.
        if ((keyEvent0._nowDownKeyFlags == keyEvent1._nowDownKeyFlags) &&
            (keyEvent0._holdingKeyFlags == keyEvent1._holdingKeyFlags) &&
            (keyEvent0._pushFrame == keyEvent1._pushFrame) &&
            (keyEvent0.position == keyEvent1.position))
        {
            return true;
        }

        return false;
    }

    public static bool operator != (NsKeyEvent keyEvent0, NsKeyEvent keyEvent1)
    {
        // Defined as the negation of ==, so the two operators always agree.
        if (keyEvent0 == keyEvent1)
        {
            return false;
        }

        return true;
    }
}
