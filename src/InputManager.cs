/*
 * Routes mouse and Escape input to handlers registered per layer, as a lazily created singleton.
 * PushLayer registers a handler with a LayerControl for its layer, PopLayer removes it, and
 * UpdateControls dispatches move, press, release and Escape in that order. Each dispatch walks the
 * layers in a fixed priority order, calls the handler of every pushed layer, and stops early
 * according to that layer's LayerControl. Coordinates are scaled screen positions plus an offset
 * from SetMouseOffsets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InputManager {
	private static InputManager SINGLE_INSTANCE = null;
	public static InputManager GetInstance()
	{
		if(SINGLE_INSTANCE == null)
		{
			SINGLE_INSTANCE = new InputManager();
		}
		return SINGLE_INSTANCE;
	}
	
	// layer control system
	private Dictionary<eInputLayers, LayerControl> _inputDictionary = new Dictionary<eInputLayers, LayerControl>();
	/// <summary>
	/// Dispatch order, filled from Enum.GetValues, which lists values in ascending numeric order;
	/// push order does not decide which handler gets input first.
	/// </summary>
	private List<eInputLayers> _inputPriorities = new List<eInputLayers>();
	
	// post layer code begins here
	private float mouseX;
	private float mouseY;
	
	private float offsetX;
	private float offsetY;
	
	/// <summary>
	/// _pushedLayers keeps push order for GetTopLayer and PrintLayers; _pushedHandlers decides
	/// which layers receive input.
	/// </summary>
	private List<eInputLayers> _pushedLayers = new List<eInputLayers>();
	private Dictionary<eInputLayers, InputHandler> _pushedHandlers = new Dictionary<eInputLayers, InputHandler>();
	
	private bool allowBackButtonChecking;
	
	public InputManager() {
		// layer input filling
		foreach (eInputLayers type in Enum.GetValues(typeof(eInputLayers)))
		{
			// Every layer starts as PROCESS_BELOW_LAYERS, so a layer never given another control
			// lets input pass on.
			_inputDictionary.Add(type, LayerControl.PROCESS_BELOW_LAYERS);
			_inputPriorities.Add(type);
		}
		
		allowBackButtonChecking = GlobalVariables.IS_ANDROID;
	}
	
	public void ClearLayer()
	{
		// Only handlers and push order are dropped; each layer's control setting stays.
		_pushedHandlers.Clear();
		_pushedLayers.Clear();
	}
	
	public bool LayerExist(eInputLayers layer)
	{
		return _pushedHandlers.ContainsKey(layer);
	}
	
	public void PushLayer(eInputLayers layer, InputHandler handler, LayerControl acceptInput)
	{
		// don't add the layer if it's already in there
		if(_pushedLayers.Contains(layer))
		{
			// A duplicate push is ignored entirely, so it neither replaces the handler nor changes
			// the control; UpdateLayer changes the control.
			return;
		}
		
		_inputDictionary[layer] = acceptInput;
		_pushedHandlers.Add(layer, handler);
		_pushedLayers.Add(layer);
	}
	
	public void PopLayer(eInputLayers layer)
	{
		// remove the layer if it's all in there
		if(_pushedHandlers.ContainsKey(layer))
		{
			// The layer's control stays in _inputDictionary after popping and is overwritten on
			// the next push.
			_pushedHandlers.Remove(layer);
			_pushedLayers.Remove(layer);
		}
	}
	
	public void UpdateLayer(eInputLayers layer, LayerControl acceptInput)
	{
		_inputDictionary[layer] = acceptInput;
	}
	
	public LayerControl GetLayerControl(eInputLayers layer)
	{
		if(_inputDictionary.ContainsKey(layer))
		{
			return _inputDictionary[layer];
		}
		return LayerControl.PROCESS_BELOW_LAYERS;
	}
	
	public void SetMouseOffsets(Vector2 offsets)
	{
		offsetX = offsets.x;
		offsetY = offsets.y;
	}
	
	public void MouseDown()
	{
		if (Input.GetButtonDown("Fire1")) {
			// Example: pointer x 400 with INPUT_XRESRATIO 2 and offsetX 10 gives mouseX 810.
			mouseX = Input.mousePosition.x * GlobalVariables.INPUT_XRESRATIO + offsetX;
			mouseY = Input.mousePosition.y * GlobalVariables.INPUT_YRESRATIO + offsetY;

			for(int i=0; i<_inputPriorities.Count; i++)
			{
				if(_pushedHandlers.ContainsKey(_inputPriorities[i]))
				{
					bool hitButton = _pushedHandlers[_inputPriorities[i]].MouseDown(mouseX, mouseY);
					
					// PROCESS_THIS_LAYER_ONLY stops the walk after this layer; PROCESS_BELOW_LAYERS
					// lets lower layers get the event.
					if(_inputDictionary[_inputPriorities[i]] == LayerControl.PROCESS_THIS_LAYER_ONLY)
					{
						break;
					}
					if(_inputDictionary[_inputPriorities[i]] == LayerControl.PROCESS_THIS_LAYER_IF_HIT && hitButton)
					{
						break;
					}
				}
			}
		}
	}
	
	public void MouseUp()
	{
		if(Input.GetButtonUp("Fire1")) {
			mouseX = Input.mousePosition.x * GlobalVariables.INPUT_XRESRATIO + offsetX;
			mouseY = Input.mousePosition.y * GlobalVariables.INPUT_YRESRATIO + offsetY;
			
			for(int i=0; i<_inputPriorities.Count; i++)
			{
				if(_pushedHandlers.ContainsKey(_inputPriorities[i]))
				{
					_pushedHandlers[_inputPriorities[i]].MouseUp(mouseX, mouseY);
					
					// Release and move stop only on PROCESS_THIS_LAYER_ONLY;
					// PROCESS_THIS_LAYER_IF_HIT lets them reach lower layers even after a hit.
					if(_inputDictionary[_inputPriorities[i]] == LayerControl.PROCESS_THIS_LAYER_ONLY)
					{
						break;
					}
				}
			}
		}
	}
	
	public void MouseMove()
	{
		mouseX = Input.mousePosition.x * GlobalVariables.INPUT_XRESRATIO + offsetX;
		mouseY = Input.mousePosition.y * GlobalVariables.INPUT_YRESRATIO + offsetY;

		for(int i=0; i<_inputPriorities.Count; i++)
		{
			if(_pushedHandlers.ContainsKey(_inputPriorities[i]))
			{
				_pushedHandlers[_inputPriorities[i]].MouseMove(mouseX, mouseY);
				
				if(_inputDictionary[_inputPriorities[i]] == LayerControl.PROCESS_THIS_LAYER_ONLY)
				{
					break;
				}
			}
		}
	}
	
	public void ClickedButtons()
	{
		// Escape is handled only when GlobalVariables.IS_ANDROID was true at construction.
		if (!allowBackButtonChecking)
			return;
		if (Input.GetKeyDown(KeyCode.Escape)) {
			for(int i=0; i<_inputPriorities.Count; i++)
			{
				if(_pushedHandlers.ContainsKey(_inputPriorities[i]))
				{
					bool hitButton = _pushedHandlers[_inputPriorities[i]].ClickedButton(KeyCode.Escape);
					
					if(_inputDictionary[_inputPriorities[i]] == LayerControl.PROCESS_THIS_LAYER_ONLY)
					{
						break;
					}
					else if(LayerControl.PROCESS_THIS_LAYER_IF_HIT == _inputDictionary[_inputPriorities[i]] && hitButton)
					{
						break;
					}
				}
			}
		}
	}
	
	public void UpdateControls()
	{
		// Handlers get a move at the current position before the press and release of the same
		// update.
		MouseMove();
		MouseDown();
		MouseUp();
		ClickedButtons();
	}
	
	public Vector2 GetMousePosition()
	{
		mouseX = Input.mousePosition.x * GlobalVariables.INPUT_XRESRATIO + offsetX;
		mouseY = Input.mousePosition.y * GlobalVariables.INPUT_YRESRATIO + offsetY;

		return new Vector2(mouseX, mouseY);
	}
	
	public eInputLayers GetTopLayer()
	{
		if(_pushedLayers.Count > 0)
		{
			// The most recently pushed layer, which need not be the first to receive input;
			// MAINGAME when nothing is pushed.
			return _pushedLayers[_pushedLayers.Count - 1];
		}
		
		return eInputLayers.MAINGAME;
	}
	
	public void PrintLayers()
	{
		string log = "INPUT LAYERS: ";
		
		foreach(eInputLayers l in _pushedLayers)
		{
			log += l + ", ";
		}
		
		Debug.Log(log);
		
		foreach(eInputLayers l in _pushedLayers)
		{
			log = l + ": " + GetLayerControl(l);
			Debug.Log(log);
		}
	}
	
	public int GetLayerCount()
	{
		return _pushedLayers.Count;
	}
}
