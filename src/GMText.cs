/*
 * Extends a tk2d text mesh with screen-space positioning, scaling and word wrapping. Positions
 * pass through ScreenUtils: callers give screen coordinates and a positive layer value, which is
 * stored as a negated local z. Wrapping measures words with GetMeshDimensionsForString against the
 * world width of _width and inserts line breaks before calling SetText, which commits the mesh.
 * _startingBounds serves as the reference box for ScaleXToFitBounds, WrapTextDynamic and
 * WrapTextFromBounds, and those methods overwrite _width before wrapping.
 */
using UnityEngine;
using System;
public class GMText : tk2dTextMesh
{
	public float _width = 200f;
	public float _height = 500f;
	public Vector3 _startingBounds = Vector3.one;
	
	public void SetPosition(Vector2 screenPosition){
		// Local z is negated here because the three-argument overload negates z again, so the
		// current depth is kept.
		SetPosition(screenPosition.x, screenPosition.y, transform.localPosition.z * -1f);
	}
	
	public void SetPosition(float x, float y){
		SetPosition(x, y, transform.localPosition.z * -1f);
	}
	
	public void SetPosition(float x, float y, float z){
		z *= -1f;
		transform.localPosition = ScreenUtils.ScreenToWorld(x, y, z);
	}
	
	public Vector2 GetPosition(){
		return ScreenUtils.WorldToScreen(transform.localPosition);
	}
	
	public void SetText(string newText){
		text = newText;
		Commit();
	}
	
	public void SetTextScaled(string newText){
		text = newText;
		// Scaling runs before Commit so the rebuilt mesh and the new scale apply together.
		ScaleXToFitBounds();
		Commit();
	}
	
	public string GetText(){
		return text;
	}
	
	public void SetScale(float scaleValue){
		transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
	}
	
	/// <summary>
	/// Only ever shrinks. With _startingBounds.x = 2 and a measured width of 4, scale = 0.5 is
	/// applied; a width of 1 gives 2, so the scale stays at the 1 set first.
	/// </summary>
	public void ScaleXToFitBounds(){
		SetScale(1f);
		
		Vector2 dimensions = GetMeshDimensionsForString(text);
		float scale = _startingBounds.x / dimensions.x;
		
		if(scale < 1)
			SetScale(scale);
	}
	
	/// <summary>
	/// The current text is used as the lookup key, so calling this twice looks up the already
	/// translated string.
	/// </summary>
	public void LocalizeText(){
		string newText = text;
		SetText(Language.Get(newText));
	}
	
	public void SetVisible(bool val){
		this.gameObject.SetActive(val);
	}
	
	public bool IsVisible(){
		return gameObject.activeSelf;
	}

	/// <summary>
	/// Picks a narrower wrap width for short text. With bounds (4, 2) and a one-line size of (6,
	/// 0.5): maxLines = floor(2 / 0.5) = 4 and estimatedLines = ceil(6 / 4) = 2, so resizedX = 4 *
	/// 2 / 4 = 2. That equals the y floor, so 2 world units is converted to screen width.
	/// </summary>
	public void WrapTextDynamic(string textString){
		Vector2 dimensions = GetMeshDimensionsForString(textString);
		int maxLines = Mathf.Abs( Mathf.FloorToInt(_startingBounds.y / dimensions.y ));
		int estimatedLines = Mathf.CeilToInt(dimensions.x / _startingBounds.x);

		float resizedX = _startingBounds.x;
		if(estimatedLines < maxLines){
			resizedX *= (float)estimatedLines / maxLines;
		}

		//Check minimum
		if(resizedX < _startingBounds.y){
			resizedX = _startingBounds.y;
		}

		_width = ScreenUtils.WorldDistanceToScreen(resizedX);
		WrapText(textString);
	}

	public void WrapTextFromBounds(string textString){
		_width = ScreenUtils.WorldDistanceToScreen(_startingBounds.x);
		WrapText(textString);
	}
	
	public void WrapText(string textString, float width, float height){
		_width = width;
		_height = height;
		WrapText(textString);
	}
	
	public void WrapText(string textString, float width){
		_width = width;
		WrapText(textString);
	}
	
	public void WrapText(string textString){
		// Japanese text is set unwrapped, because it is split on spaces below.
		if(GlobalVariables.CURRENT_LANGUAGE == LanguageCode.JP){
			SetText(textString);
			return;
		}
		
		string[] words = textString.Split(' ');
		float[] fWordWidths = new float[words.Length];
		float spaceWidth = GetMeshDimensionsForString(" ").x;
		
		// _width is in screen units; it is converted so it can be compared with the world-space
		// word widths.
		float ScreenWidth = ScreenUtils.ScreenDistanceToWorld(_width);
		float currentTimedWidth = 0;
		
		string returnString = string.Empty;
		string linesComplete = string.Empty;
		string mustFit = string.Empty;
		
		for(int i = 0; i < words.Length; i++){
			fWordWidths[i] = GetMeshDimensionsForString(words[i]).x;
			float newTimedWidth = currentTimedWidth + fWordWidths[i];
			// The running width is a sum of separate word and space widths, so a word that fails
			// here is measured again together with all accepted text.
			bool fits = newTimedWidth < ScreenWidth;
			
			if(!fits){
				mustFit = linesComplete + words[i];
				newTimedWidth = GetMeshDimensionsForString(mustFit).x;
				fits = newTimedWidth < ScreenWidth;
			}
			
			if(fits){
				returnString += words[i] + " ";
				currentTimedWidth = newTimedWidth + spaceWidth;
				linesComplete += words[i] + " ";
			}
			else{
				// A line break goes before the word that did not fit, and the running width
				// restarts from that word plus a space.
				returnString += "\n" + words[i] + " ";
				currentTimedWidth = fWordWidths[i] + spaceWidth;
			}
		}
		
		SetText( returnString );
	}

	public GameObject GetGameObject(){
		return gameObject;
	}
}
