/*
 * Builds the collection window that shows one AssistantUpgradeGroup per assistant slot, created
 * from a prefab under each "asstbg" child of "positioning". Mouse input goes first to the window's
 * own buttons, then to each group, then to AssistantManager. Hovering a body-part button shows a
 * tooltip naming the town and level for that part. Show starts the tween; the tween's show
 * callback (Shown) refreshes hit boxes and pushes an exclusive input layer, and its hide callback
 * (Hidden) clears group hold state and pops that layer. SetHeldAssistant, SetHeldVisibility and
 * UpdateForAssistantUpgrade keep the matching group in step with a dragged or upgraded assistant.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssistantCollectionWindow:Window
{
		public List<AssistantUpgradeGroup> _assistantGroups;
		GMTooltip _toolTip;
		AssistantData _asstData;
		GMParticles _particles;
		GameObject _parent;
		/// <summary>
		/// Last hovered assistant id and part, with -1 meaning none. HoverToolTipOn uses them to
		/// skip rebuilding the tooltip while the hover is unchanged.
		/// </summary>
		int _prevAsstID = -1;
		int _prevAsstPart = -1;
		public AssistantCollectionWindow ()
		{
			SetupWindow("AssistantCollectionWindow");
			
			// Every group is created under this child, which holds the asstbg1..asstbgN slots.
			_parent = _gameObject.transform.FindChild("positioning").gameObject;

			
			GMTween Tween = _gameObject.GetComponent<GMTween>();
			Tween.SetupFromAbove(1.6f);
			Tween._windowShowEvent = new GMTween.WindowShowEvent(Shown); 
			Tween._windowHideEvent = new GMTween.WindowHideEvent(Hidden); 
			_state = WindowState.HIDDEN;
			_uiType = UI_Type.ASSISTANT_WINDOW;
			
			AssignButtonFunctions();
			
			// This must run before CreateParticles, which indexes _assistantGroups.
			SetupAssistantButtons();
			
			CreateToolTip();
			
			CreateParticles();
			
			_gameObject.SetActive(false);
		}
		
		public override void AssignButtonFunctions()
		{
			_buttons["button_close"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedClose);
		}
		
		void SetupAssistantButtons()
		{
			_assistantGroups = new List<AssistantUpgradeGroup>();
			// Ids are 1-based, so the group for id N sits at list index N-1. CreateParticles and
			// HoverToolTipOn both rely on this.
			for (int idx = 1; idx <= GlobalVariables.MAX_ASSISTANTS; idx++)
			{
				Transform asstTransform = _parent.transform.FindChild("asstbg" + idx.ToString());
				GameObject asstGroup = (GameObject) Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/UI/AssistantUpgradeGroup"));
				asstGroup.transform.parent = asstTransform;
				asstGroup.transform.localPosition = Vector3.zero;
				AssistantUpgradeGroup asstButtons = asstGroup.GetComponent<AssistantUpgradeGroup>();
				asstButtons.SetAssistantId(idx);
				_assistantGroups.Add(asstButtons);
			}
		}
		
		void CreateParticles()
		{
			// no new assistant part, so no need for particles
			if (!PlayerDataManager.GetInstance().GetActiveProfile().HasNewAssistantPart())
			{

				return;
			}
			
			int prevAsstID = PlayerDataManager.GetInstance().GetActiveProfile()._lastAssistantID;
			int prevAsstPart = PlayerDataManager.GetInstance().GetActiveProfile()._lastAssistantPart;
			
			_particles = new GMParticles("star_blast_loop");
			
			// The stored id is 1-based; for example, id 3 reads _assistantGroups[2].
			AssistantUpgradeGroup asstGroup = _assistantGroups[prevAsstID-1];
			
			GameObject part = asstGroup.GetPartButton(prevAsstPart);
			
			Vector3 particlePos = part.transform.position;
			
			// The effect is placed 0.5 lower on z than the part button and parented to it, so it
			// moves with the button.
			particlePos.z -= 0.5f;
			_particles._gameObject.transform.parent = part.transform;
			_particles._gameObject.transform.position = particlePos;
			
			_particles.Play();
			
		}

		public void ClickedClose()
		{
			Hide();
			
			// Closing also skips the butler tutorial and turns off the platform glow that a drag
			// turns on.
			AssistantManager.GetInstance().SkipButlerCompleteTutorial();
			StationManager.GetInstance().SetPlatformGlow(false);

		}
		

		/// <summary>
		/// Because || short-circuits, once one handler reports a hit, later buttons and groups are
		/// not called. AssistantManager gets the release either way.
		/// </summary>
		public override bool MouseUp(float x, float y)
		{			
			bool hit = false;
			
			foreach (string buttonKey in _buttons.Keys)
				hit = hit || _buttons[buttonKey].MouseUp(x, y);
			
			
			foreach (AssistantUpgradeGroup asst in _assistantGroups)
				hit = hit || asst.MouseUp(x, y);
			
			AssistantManager.GetInstance().MouseUp(x, y);

			return hit;
		}
		
		public override void MouseMove(float x, float y)
		{			
			foreach (string buttonKey in _buttons.Keys)
				_buttons[buttonKey].MouseMove(x, y);
			
			int assetID = -1;
			int part = -1;
			// If several groups report a hover, the last one wins. If none does, both values stay
			// -1 and HoverToolTipOn hides the tooltip.
			foreach (AssistantUpgradeGroup asst in _assistantGroups)
			{
				if (asst.MouseMove(x, y))
				{
					assetID = asst._ID;
					part = asst._hoveredPart;
					_asstData = asst._data;
				}
			}
			
			HoverToolTipOn(assetID, part);
			
			AssistantManager.GetInstance().MouseMove(x, y);
		}
		
		public override bool MouseDown (float x, float y)
		{
			
			bool hit = false;
			
			foreach(string buttonKey in _buttons.Keys)
				hit = hit || _buttons[buttonKey].MouseDown(x, y);
			

			// A group returns true only when its press starts dragging a complete assistant. Any
			// hit hides the window; with no hit, AssistantManager gets the press instead.
			foreach (AssistantUpgradeGroup asst in _assistantGroups)
				hit = hit || asst.MouseDown(x, y);
			
			if (!hit)
			{
				AssistantManager.GetInstance().MouseDown(x, y);
			}		
			
			else
			{
				Hide();
			}	
			
			return hit;
		}
		
		public override bool ClickedButton(KeyCode keycode)
		{
			// Escape behaves like the close button, and returning true marks the key as used.
			if (keycode == KeyCode.Escape)
			{
				ClickedClose();
				
				return true;
			}
			
			return false;
		}
		
		
		void CreateToolTip()
		{
			// The tooltip is only instantiated once. _reversed is set before Initialize.
			if (_toolTip == null)
			{
				GameObject tip = (GameObject) Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/UI/AssistantToolTip"));
				tip.transform.parent = _gameObject.transform;
				
				_toolTip = tip.GetComponent<GMTooltip>();
				_toolTip._reversed = true;
				_toolTip.Initialize();
			}
			
			HideToolTip();
		}
		
		void HideToolTip()
		{
			// Clearing _asstData makes HoverToolTipOn return early until a later MouseMove sets it
			// again.
			_asstData = null;
			_toolTip.SetVisible(false);
		}
		
		void ShowToolTip(GameObject target, string message = "")
		{		
			// nothing to hover. disable the tooltip
			if (target == null)
			{
				HideToolTip();
				return;
			}
			
			Vector3 pos = target.transform.position;
			// Places the tooltip one unit lower on z than the hovered button.
			pos.z--;
			
			_toolTip.SetText(message);
			_toolTip.SetPosition(pos);
			_toolTip.SetVisible(true);
		}
		
		/// <summary>
		/// Example: hovering id 2, part 1 from nothing passes both checks, builds the message and
		/// records 2/1. Moving off passes -1, which hides the tooltip because the previous id was
		/// above 0, then resets both values to -1.
		/// </summary>
		void HoverToolTipOn(int asstID = -1, int part = -1)
		{
			if (asstID == -1 || part == -1)
			{
				// The tooltip is only hidden when something was hovered before, so idle mouse
				// moves don't hide it again and again.
				if (_prevAsstID > 0 || _prevAsstPart > -1)
				{
					HideToolTip();
				}
				_prevAsstID = asstID;
				_prevAsstPart = part;
				
				return;
			}
			
			if (_prevAsstID == asstID && _prevAsstPart == part)
				return;
			
	
			if (_asstData == null)
			{	
				return;
			}
			int town = _asstData.GetTownOfPart((AssistantPart)part);
			// The level index is 0-based; adding 1 turns it into the level number shown to the
			// player.
			int level = _asstData.GetLevelIdxOfPart((AssistantPart)part) + 1;
			
			
			string msg = Language.Get("TOWN_" + town) + ", " + Language.Get("LEVEL_TIP") + level.ToString();

			
			AssistantUpgradeGroup s = _assistantGroups[asstID-1];
			ShowToolTip(s.GetHoveredButton(), msg);
			
			_prevAsstID = asstID;
			_prevAsstPart = part;
		}
		
		
		public override void Show()
		{
			_gameObject.GetComponent<GMTween>().Show();
			// The state stays ENTERING until the tween calls Shown.
			_state = WindowState.ENTERING;
			foreach (AssistantUpgradeGroup s in _assistantGroups)
			{
				s.Show();
			}
			
			HideToolTip();
		}
		
		public void Hide()
		{
			HideToolTip();
			base.Hide();
		}
		
		public void Shown()
		{
			// The tween slides the window in from above, so hit boxes are recomputed at the final
			// position.
			RefreshButtonHitboxes();
			foreach (AssistantUpgradeGroup s in _assistantGroups)
			{
				s.UpdateHitBox();
				s.Shown();
			}
			
			// While the window is open, only this layer takes input; Hidden pops it.
			InputManager.GetInstance().PushLayer(eInputLayers.ASSISTANT_LAYER, this, LayerControl.PROCESS_THIS_LAYER_ONLY);
			StationManager.GetInstance().HideUpgradeWindows ();
		}
		
		public void Hidden()
		{
			_state = WindowState.HIDDEN;
			
			foreach (AssistantUpgradeGroup s in _assistantGroups)
			{
				s.Hide();
			}
			InputManager.GetInstance().PopLayer(eInputLayers.ASSISTANT_LAYER);
		}

		public void SetHeldAssistant(Assistant asst, float x, float y)
		{
			AssistantUpgradeGroup s = null;
			// Finds the group by assistant id with a linear search. If nothing matches, nothing
			// changes.
			foreach (AssistantUpgradeGroup asstGroup in _assistantGroups)
			{
				if (asstGroup.GetAssistantId() == asst._data._ID)
				{
					s = asstGroup;
					break;
				}
			}
			
			if (s != null)
			{
				s.SetToHoldAssistant();
				StationManager.GetInstance().SetPlatformGlow(true);
			}
		}
		
		public void UpdateForAssistantUpgrade(Assistant asst)
		{
			AssistantUpgradeGroup s = null;
			foreach (AssistantUpgradeGroup asstGroup in _assistantGroups)
			{
				if (asstGroup.GetAssistantId() == asst._data._ID)
				{
					s = asstGroup;
					break;
				}
			}
			
			if (s != null)
			{
				// The flag is refreshed first because UpdateButtonVisibility reads it.
				s._isUpgradeable = asst.IsUpgradeable();
				s.SetButtonToUpgraded();
				s.UpdateButtonVisibility();
			}
		}
		
		public void SetHeldVisibility(bool visible)
		{
			
			Assistant heldAsst = AssistantManager.GetInstance()._heldAssistant;
			
			// Nothing is changed when no assistant is being held.
			if (heldAsst == null)
				return;
			
			int heldAsstID = heldAsst._data._ID;
			
			foreach (AssistantUpgradeGroup s in _assistantGroups)
			{
				if (s.GetAssistantId() == heldAsstID)
				{
					// at the same time we make the button visible, we can update the sprite (because the assistant might have been upgraded)
					if (visible)
					{
						// Chooses the sprite by level, using the same rule as
						// AssistantUpgradeGroup.HoldAssistant.
						if (heldAsst._level > 1)
						    AssistantManager.GetInstance()._heldSprite.SwitchSprite("butler_whole_upgrade");
						else
							AssistantManager.GetInstance()._heldSprite.SwitchSprite("butler_whole");
					}
					
					s.SetHeldVisible (visible);
					break;
				}
			}
		}

		/// <summary>
		/// Returns the GameObject of the first complete group, or null if none is complete.
		/// </summary>
		public GameObject GetAssistantGroup()
		{
			foreach (AssistantUpgradeGroup s in _assistantGroups)
			{
				if (s.IsComplete())
				{
					return s.gameObject;
				}
			}
			return null;
		}

		public override void Destroy()
		{
			Object.Destroy(_gameObject);
		}
		
}
