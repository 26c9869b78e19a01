/*
 * Pointer down, up and move handlers plus a key query by KeyCode.
 */
using UnityEngine;

public interface InputHandler
{
	/* Input Functions */
	bool MouseDown(float x,float y);
	bool MouseUp(float x, float y);
	void MouseMove(float x, float y);
	bool ClickedButton(KeyCode keycode);
}
