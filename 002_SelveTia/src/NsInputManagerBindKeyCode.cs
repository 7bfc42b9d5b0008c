/*
 * Builds a lookup table from lowercase text names to Unity KeyCode values, so a key binding
 * written as a string can be resolved to a KeyCode. The constructor adds every entry once, and
 * other code then reads or changes the table through the public keys field. The names cover
 * keyboard keys, keypad keys written in brackets, mouse buttons, and joystick buttons either for
 * any joystick or for joysticks 1 to 4.
 */
using UnityEngine;
using System.Collections.Generic;// 까먹지 말자.List 가져오려면 이거 곡 써야됨 안그럼 에러


public class NsInputManagerBindKeyCode : NsSingletonManaged< NsInputManagerBindKeyCode>
{
	/// <summary>
	/// Lookups are exact and case-sensitive, so "A" or "Space" find nothing. The indexer throws
	/// KeyNotFoundException for a missing name, so TryGetValue or ContainsKey is the way to test a
	/// name that comes from outside. The field is public and writable, so bindings can be added or
	/// replaced after construction; Dictionary does no locking, so such changes must not overlap
	/// reads on another thread.
	/// </summary>
	public Dictionary<string, KeyCode> keys;
	/// <summary>
	/// Each Add throws ArgumentException if its name is already present, so a repeated name here
	/// makes construction fail. Several names may still share one KeyCode.
	/// </summary>
	public NsInputManagerBindKeyCode()
	{
		// Uses the default string comparer, which is ordinal and case-sensitive.
		keys = new Dictionary<string, KeyCode>();
		// A blank binding name resolves to None instead of failing the lookup. A null name can be
		// neither stored nor looked up, because Dictionary rejects null keys with
		// ArgumentNullException.
		keys.Add(string.Empty, KeyCode.None);//	Not assigned( never send events )
		keys.Add("backspace", KeyCode.Backspace);
		keys.Add("tab", KeyCode.Tab);
		keys.Add("clear", KeyCode.Clear);
		// The main Enter key is named "return"; the keypad Enter is the separate name "[enter]".
		keys.Add("return", KeyCode.Return);
		keys.Add("pause", KeyCode.Pause);
		keys.Add("escape", KeyCode.Escape);
		keys.Add("space", KeyCode.Space);

		// Punctuation keys use the character itself as the name: keys["+"] gives Plus, and
		// keys["\\"] gives Backslash, where the doubled backslash is C# escaping for one
		// character.
		keys.Add("!", KeyCode.Exclaim);
		keys.Add("\"", KeyCode.DoubleQuote);
		keys.Add("#", KeyCode.Hash);
		keys.Add("$", KeyCode.Dollar);
		keys.Add("&", KeyCode.Ampersand);
		keys.Add("'", KeyCode.Quote);
		keys.Add("(", KeyCode.LeftParen);
		keys.Add(")", KeyCode.RightParen);
		keys.Add("*", KeyCode.Asterisk);
		keys.Add("+", KeyCode.Plus);
		keys.Add(",", KeyCode.Comma);
		keys.Add("-", KeyCode.Minus);
		keys.Add(".", KeyCode.Period);
		keys.Add("/", KeyCode.Slash);
		// Top-row digits use the bare digit, so keys["5"] gives Alpha5; the keypad digit is a
		// different entry, "[5]".
		keys.Add("0", KeyCode.Alpha0);
		keys.Add("1", KeyCode.Alpha1);
		keys.Add("2", KeyCode.Alpha2);
		keys.Add("3", KeyCode.Alpha3);
		keys.Add("4", KeyCode.Alpha4);
		keys.Add("5", KeyCode.Alpha5);
		keys.Add("6", KeyCode.Alpha6);
		keys.Add("7", KeyCode.Alpha7);
		keys.Add("8", KeyCode.Alpha8);
		keys.Add("9", KeyCode.Alpha9);
		keys.Add(":", KeyCode.Colon);
		keys.Add(";", KeyCode.Semicolon);
		keys.Add("<", KeyCode.Less);
		keys.Add(">", KeyCode.Greater);
		keys.Add("?", KeyCode.Question);
		keys.Add("@", KeyCode.At);
		keys.Add("[", KeyCode.LeftBracket);
		keys.Add("\\", KeyCode.Backslash);
		keys.Add("]", KeyCode.RightBracket);
		keys.Add("^", KeyCode.Caret);
		keys.Add("_", KeyCode.Underscore);
		keys.Add("`", KeyCode.BackQuote);
		// Letters are stored only in lowercase, from "a" to "z". "a" gives A, while "A" is not a
		// key.
		keys.Add("a", KeyCode.A);
		keys.Add("b", KeyCode.B);
		keys.Add("c", KeyCode.C);
		keys.Add("d", KeyCode.D);
		keys.Add("e", KeyCode.E);
		keys.Add("f", KeyCode.F);
		keys.Add("g", KeyCode.G);
		keys.Add("h", KeyCode.H);
		keys.Add("i", KeyCode.I);
		keys.Add("j", KeyCode.J);
		keys.Add("k", KeyCode.K);
		keys.Add("l", KeyCode.L);
		keys.Add("m", KeyCode.M);
		keys.Add("n", KeyCode.N);
		keys.Add("o", KeyCode.O);
		keys.Add("p", KeyCode.P);
		keys.Add("q", KeyCode.Q);
		keys.Add("r", KeyCode.R);
		keys.Add("s", KeyCode.S);
		keys.Add("t", KeyCode.T);
		keys.Add("u", KeyCode.U);
		keys.Add("v", KeyCode.V);
		keys.Add("w", KeyCode.W);
		keys.Add("x", KeyCode.X);
		keys.Add("y", KeyCode.Y);
		keys.Add("z", KeyCode.Z);
		keys.Add("delete", KeyCode.Delete);

		// Keypad entries wrap the symbol in square brackets, so they don't collide with the plain
		// digits and symbols above. For example, "[+]" gives KeypadPlus while "+" gives Plus. The
		// two spellings must stay distinct or Add throws.
		keys.Add("[0]", KeyCode.Keypad0);
		keys.Add("[1]", KeyCode.Keypad1);
		keys.Add("[2]", KeyCode.Keypad2);
		keys.Add("[3]", KeyCode.Keypad3);
		keys.Add("[4]", KeyCode.Keypad4);
		keys.Add("[5]", KeyCode.Keypad5);
		keys.Add("[6]", KeyCode.Keypad6);
		keys.Add("[7]", KeyCode.Keypad7);
		keys.Add("[8]", KeyCode.Keypad8);
		keys.Add("[9]", KeyCode.Keypad9);
		keys.Add("[.]", KeyCode.KeypadPeriod);
		keys.Add("[/]", KeyCode.KeypadDivide);
		keys.Add("[*]", KeyCode.KeypadMultiply);
		keys.Add("[-]", KeyCode.KeypadMinus);
		keys.Add("[+]", KeyCode.KeypadPlus);
		// Keypad enter and equals use words inside the brackets, "[enter]" and "[equals]", not
		// "[=]".
		keys.Add("[enter]", KeyCode.KeypadEnter);
		keys.Add("[equals]", KeyCode.KeypadEquals);

		// Names don't follow the enum member names: the arrow keys are "up", "down", "right" and
		// "left", not "up arrow" or "uparrow".
		keys.Add("up", KeyCode.UpArrow);
		keys.Add("down", KeyCode.DownArrow);
		keys.Add("right", KeyCode.RightArrow);
		keys.Add("left", KeyCode.LeftArrow);
		keys.Add("insert", KeyCode.Insert);
		keys.Add("home", KeyCode.Home);
		keys.Add("end", KeyCode.End);
		// Multi-word names use one space between lowercase words, so "page up" matches but
		// "pageup" or "page_up" does not.
		keys.Add("page up", KeyCode.PageUp);
		keys.Add("page down", KeyCode.PageDown);

		// Function keys run from "f1" to "f15" only; "f16" is not a key.
		keys.Add("f1", KeyCode.F1);
		keys.Add("f2", KeyCode.F2);
		keys.Add("f3", KeyCode.F3);
		keys.Add("f4", KeyCode.F4);
		keys.Add("f5", KeyCode.F5);
		keys.Add("f6", KeyCode.F6);
		keys.Add("f7", KeyCode.F7);
		keys.Add("f8", KeyCode.F8);
		keys.Add("f9", KeyCode.F9);
		keys.Add("f10", KeyCode.F10);
		keys.Add("f11", KeyCode.F11);
		keys.Add("f12", KeyCode.F12);
		keys.Add("f13", KeyCode.F13);
		keys.Add("f14", KeyCode.F14);
		keys.Add("f15", KeyCode.F15);

		keys.Add("numlock", KeyCode.Numlock);
		keys.Add("caps lock", KeyCode.CapsLock);
		keys.Add("right shift", KeyCode.RightShift);
		keys.Add("left shift", KeyCode.LeftShift);
		keys.Add("right control", KeyCode.RightControl);
		keys.Add("left control", KeyCode.LeftControl);
		keys.Add("right alt", KeyCode.RightAlt);
		keys.Add("left alt", KeyCode.LeftAlt);
		// "right apple" and "right cmd" both map to RightApple, and "left apple" and "left cmd"
		// both map to LeftApple. The table is therefore many-to-one: turning a KeyCode back into a
		// name by scanning the values can return either name.
		keys.Add("right apple", KeyCode.RightApple);
		keys.Add("right cmd", KeyCode.RightApple);
		keys.Add("left apple", KeyCode.LeftApple);
		keys.Add("left cmd", KeyCode.LeftApple);
		keys.Add("left windows", KeyCode.LeftWindows);
		keys.Add("right windows", KeyCode.RightWindows);
		keys.Add("alt gr", KeyCode.AltGr);

		keys.Add("help", KeyCode.Help);
		// Here too the name differs from the enum member: "print screen" gives Print and "sys req"
		// gives SysReq. A name can't be found by lowercasing a KeyCode's ToString().
		keys.Add("print screen", KeyCode.Print);
		keys.Add("sys req", KeyCode.SysReq);
		keys.Add("break", KeyCode.Break);
		keys.Add("menu", KeyCode.Menu);

		// Mouse buttons are numbered 0 through 6, with a space before the number: "mouse 0" gives
		// Mouse0 and "mouse 7" is not found.
		keys.Add("mouse 0", KeyCode.Mouse0);
		keys.Add("mouse 1", KeyCode.Mouse1);
		keys.Add("mouse 2", KeyCode.Mouse2);
		keys.Add("mouse 3", KeyCode.Mouse3);
		keys.Add("mouse 4", KeyCode.Mouse4);
		keys.Add("mouse 5", KeyCode.Mouse5);
		keys.Add("mouse 6", KeyCode.Mouse6);

		// When referring button use "joystick button 0"
		keys.Add("joystick button 0", KeyCode.JoystickButton0);
		// Generic joystick buttons run from 0 to 19 with no joystick number in the name, 20
		// entries in all.
		keys.Add("joystick button 1", KeyCode.JoystickButton1);
		keys.Add("joystick button 2", KeyCode.JoystickButton2);
		keys.Add("joystick button 3", KeyCode.JoystickButton3);
		keys.Add("joystick button 4", KeyCode.JoystickButton4);
		keys.Add("joystick button 5", KeyCode.JoystickButton5);
		keys.Add("joystick button 6", KeyCode.JoystickButton6);
		keys.Add("joystick button 7", KeyCode.JoystickButton7);
		keys.Add("joystick button 8", KeyCode.JoystickButton8);
		keys.Add("joystick button 9", KeyCode.JoystickButton9);
		keys.Add("joystick button 10", KeyCode.JoystickButton10);
		keys.Add("joystick button 11", KeyCode.JoystickButton11);
		keys.Add("joystick button 12", KeyCode.JoystickButton12);
		keys.Add("joystick button 13", KeyCode.JoystickButton13);
		keys.Add("joystick button 14", KeyCode.JoystickButton14);
		keys.Add("joystick button 15", KeyCode.JoystickButton15);
		keys.Add("joystick button 16", KeyCode.JoystickButton16);
		keys.Add("joystick button 17", KeyCode.JoystickButton17);
		keys.Add("joystick button 18", KeyCode.JoystickButton18);
		keys.Add("joystick button 19", KeyCode.JoystickButton19);
		// When referring specific buttons use "joystick 1 button 0"
		keys.Add("joystick 1 button 0", KeyCode.Joystick1Button0);
		keys.Add("joystick 1 button 1", KeyCode.Joystick1Button1);
		keys.Add("joystick 1 button 2", KeyCode.Joystick1Button2);
		keys.Add("joystick 1 button 3", KeyCode.Joystick1Button3);
		keys.Add("joystick 1 button 4", KeyCode.Joystick1Button4);
		keys.Add("joystick 1 button 5", KeyCode.Joystick1Button5);
		keys.Add("joystick 1 button 6", KeyCode.Joystick1Button6);
		keys.Add("joystick 1 button 7", KeyCode.Joystick1Button7);
		keys.Add("joystick 1 button 8", KeyCode.Joystick1Button8);
		keys.Add("joystick 1 button 9", KeyCode.Joystick1Button9);
		keys.Add("joystick 1 button 10", KeyCode.Joystick1Button10);
		keys.Add("joystick 1 button 11", KeyCode.Joystick1Button11);
		keys.Add("joystick 1 button 12", KeyCode.Joystick1Button12);
		keys.Add("joystick 1 button 13", KeyCode.Joystick1Button13);
		keys.Add("joystick 1 button 14", KeyCode.Joystick1Button14);
		keys.Add("joystick 1 button 15", KeyCode.Joystick1Button15);
		keys.Add("joystick 1 button 16", KeyCode.Joystick1Button16);
		keys.Add("joystick 1 button 17", KeyCode.Joystick1Button17);
		keys.Add("joystick 1 button 18", KeyCode.Joystick1Button18);
		keys.Add("joystick 1 button 19", KeyCode.Joystick1Button19);
		// Joystick 2 repeats the same twenty-button pattern with its own KeyCode members, so its
		// names never clash with joystick 1 or the generic names.
		keys.Add("joystick 2 button 0", KeyCode.Joystick2Button0);
		keys.Add("joystick 2 button 1", KeyCode.Joystick2Button1);
		keys.Add("joystick 2 button 2", KeyCode.Joystick2Button2);
		keys.Add("joystick 2 button 3", KeyCode.Joystick2Button3);
		keys.Add("joystick 2 button 4", KeyCode.Joystick2Button4);
		keys.Add("joystick 2 button 5", KeyCode.Joystick2Button5);
		keys.Add("joystick 2 button 6", KeyCode.Joystick2Button6);
		keys.Add("joystick 2 button 7", KeyCode.Joystick2Button7);
		keys.Add("joystick 2 button 8", KeyCode.Joystick2Button8);
		keys.Add("joystick 2 button 9", KeyCode.Joystick2Button9);
		keys.Add("joystick 2 button 10", KeyCode.Joystick2Button10);
		keys.Add("joystick 2 button 11", KeyCode.Joystick2Button11);
		keys.Add("joystick 2 button 12", KeyCode.Joystick2Button12);
		keys.Add("joystick 2 button 13", KeyCode.Joystick2Button13);
		keys.Add("joystick 2 button 14", KeyCode.Joystick2Button14);
		keys.Add("joystick 2 button 15", KeyCode.Joystick2Button15);
		keys.Add("joystick 2 button 16", KeyCode.Joystick2Button16);
		keys.Add("joystick 2 button 17", KeyCode.Joystick2Button17);
		keys.Add("joystick 2 button 18", KeyCode.Joystick2Button18);
		keys.Add("joystick 2 button 19", KeyCode.Joystick2Button19);
		keys.Add("joystick 3 button 0", KeyCode.Joystick3Button0);
		keys.Add("joystick 3 button 1", KeyCode.Joystick3Button1);
		keys.Add("joystick 3 button 2", KeyCode.Joystick3Button2);
		keys.Add("joystick 3 button 3", KeyCode.Joystick3Button3);
		keys.Add("joystick 3 button 4", KeyCode.Joystick3Button4);
		keys.Add("joystick 3 button 5", KeyCode.Joystick3Button5);
		keys.Add("joystick 3 button 6", KeyCode.Joystick3Button6);
		keys.Add("joystick 3 button 7", KeyCode.Joystick3Button7);
		keys.Add("joystick 3 button 8", KeyCode.Joystick3Button8);
		keys.Add("joystick 3 button 9", KeyCode.Joystick3Button9);
		keys.Add("joystick 3 button 10", KeyCode.Joystick3Button10);
		keys.Add("joystick 3 button 11", KeyCode.Joystick3Button11);
		keys.Add("joystick 3 button 12", KeyCode.Joystick3Button12);
		keys.Add("joystick 3 button 13", KeyCode.Joystick3Button13);
		keys.Add("joystick 3 button 14", KeyCode.Joystick3Button14);
		keys.Add("joystick 3 button 15", KeyCode.Joystick3Button15);
		keys.Add("joystick 3 button 16", KeyCode.Joystick3Button16);
		keys.Add("joystick 3 button 17", KeyCode.Joystick3Button17);
		keys.Add("joystick 3 button 18", KeyCode.Joystick3Button18);
		keys.Add("joystick 3 button 19", KeyCode.Joystick3Button19);
		// Joystick 4 is the last block; a fifth joystick would need new names such as "joystick 5
		// button 0", and each must be unique for Add to succeed.
		keys.Add("joystick 4 button 0", KeyCode.Joystick4Button0);
		keys.Add("joystick 4 button 1", KeyCode.Joystick4Button1);
		keys.Add("joystick 4 button 2", KeyCode.Joystick4Button2);
		keys.Add("joystick 4 button 3", KeyCode.Joystick4Button3);
		keys.Add("joystick 4 button 4", KeyCode.Joystick4Button4);
		keys.Add("joystick 4 button 5", KeyCode.Joystick4Button5);
		keys.Add("joystick 4 button 6", KeyCode.Joystick4Button6);
		keys.Add("joystick 4 button 7", KeyCode.Joystick4Button7);
		keys.Add("joystick 4 button 8", KeyCode.Joystick4Button8);
		keys.Add("joystick 4 button 9", KeyCode.Joystick4Button9);
		keys.Add("joystick 4 button 10", KeyCode.Joystick4Button10);
		keys.Add("joystick 4 button 11", KeyCode.Joystick4Button11);
		keys.Add("joystick 4 button 12", KeyCode.Joystick4Button12);
		keys.Add("joystick 4 button 13", KeyCode.Joystick4Button13);
		keys.Add("joystick 4 button 14", KeyCode.Joystick4Button14);
		keys.Add("joystick 4 button 15", KeyCode.Joystick4Button15);
		keys.Add("joystick 4 button 16", KeyCode.Joystick4Button16);
		keys.Add("joystick 4 button 17", KeyCode.Joystick4Button17);
		keys.Add("joystick 4 button 18", KeyCode.Joystick4Button18);
		keys.Add("joystick 4 button 19", KeyCode.Joystick4Button19);
	}
}
