/*
 * Builds the butler collection notification. SetUp stores five part sprite names and six part
 * positions taken from the AssistantUpdateGroup prefab, then decorates the matching "asstbg" child
 * for each assistant in the database. A complete assistant gets a whole sprite unless it has a
 * station; an incomplete one gets an outline sprite and one sprite per collected part. The part
 * AssistantManager reports through _bodypartAsstID and _bodyPart is built as a "_hover" sprite at
 * zero alpha, with particles placed on it. When the animation's shown event fires,
 * OnShowCollection plays the particles and reveals that part. If the assistant is now complete and
 * a volt effect exists, the animation is frozen until the effect's callbacks hide the loose parts
 * and resume it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssistantUpdateNotification : Notification
{
		GMParticles _particles;
		
		/// <summary>
		/// Indexed by part 0..4. The arm name appears twice for the two arms, and index 3 is
		/// flipped later.
		/// </summary>
		List<string> _partNames;
		/// <summary>
		/// Six positions; index 5 is the second foot, used only with index 4.
		/// </summary>
		List<Vector3> _partPositions;
		/// <summary>
		/// World position of the highlighted part, returned by GetPartPosition.
		/// </summary>
		Vector3 _partWorldPosition;

		GMSprite _partSprite;
		AssistantVoltIn _voltInEffect;
		GameObject _voltPartsObj;

		public AssistantUpdateNotification ()
		{
		}
		
		public void SetUp()
		{
			if (_partNames == null)
			{
				_partNames = new List<string>();
			}
			
			// The lists are reused and cleared, so calling SetUp again does not duplicate entries.
			_partNames.Clear();
			_partNames.Add("butler_head");
			_partNames.Add("butler_torso");
			_partNames.Add("butler_arm");
			_partNames.Add("butler_arm");
			_partNames.Add("butler_leg");

			if (_partPositions == null)
			{
				_partPositions = new List<Vector3>();
			}
			
			
			GameObject original = PrefabManager.GetInstance().GetPrefab("GMPrefabs/UI/AssistantUpdateGroup");
			_partPositions.Clear();
			
			// Reads part_0 through part_5 inclusive, which gives six positions.
			for (int idx = 0; idx <= 5; idx++)
			{
				Transform part = original.transform.FindChild("part_"+idx.ToString());
				_partPositions.Add(part.localPosition);
			}

			_particles = new GMParticles("star_blast_loop");
			_particles._gameObject.transform.parent = gameObject.transform;
			// The particles start at the notification's origin; SetupAsstGroup moves them onto the
			// highlighted part.
			_particles._gameObject.transform.localPosition = new Vector3(0f, 0f, -0.1f);
		
			SetAnimation("assistantnotification");
			
			AnimationEventHandler eventHandler = gameObject.GetComponent<AnimationEventHandler>();
			Assertion.AssertNotNull(eventHandler, "Animation event handler for " + gameObject.name);
			// The animation's shown event calls OnShowCollection.
			eventHandler._animationShownEvent = new AnimationEventHandler.AnimationEventTrigger(OnShowCollection);
			
			
			SetText(Language.Get("BUTLER_COLLECTION"));
			
			
			// Assistants with no matching asstbg child are skipped inside SetupAssistantUpdate.
			foreach (int id in GMDataManager.GetInstance()._assistantDatabase.Keys)
			{
				SetupAssistantUpdate(id);
			}
			
			Hide();
		}
		
		void SetupAssistantUpdate(int id)
		{
			// setup assistants that are compete
			Transform asstTransform = gameObject.transform.FindChild("asstbg"+id.ToString());
			if (asstTransform == null)
			{

				return;
			}
			
			
			// True when the active profile marks this assistant complete.
			bool isFactor = PlayerDataManager.GetInstance().GetActiveProfile().IsAssistantComplete(id);
			
			if (isFactor)
			{
				SetupCompleteGroup(asstTransform.gameObject, id);
			}
			else
			{
				GameObject asstGroup = asstTransform.gameObject;
				
				GMSprite outlineSprite = asstGroup.GetComponent<GMSprite>();
				// Incomplete groups use butler_outline2; HideVoltParts later switches the group to
				// butler_outline1.
				int outlineID = outlineSprite.GetSpriteIdByName("butler_outline2");
				outlineSprite.SwitchCollectionAndSprite(outlineSprite.Collection, outlineID);
				
				SetupAsstGroup(asstGroup, id);
			}
		}
		
		void SetupCompleteGroup(GameObject groupObject, int id)
		{

			bool hasStation = AssistantManager.GetInstance().DoesAssistantHaveStation(id);

			// assistants with stations get no whole sprite on the outline
			if (hasStation) 
			{
				// A complete assistant with a station gets nothing added here.
				return;
			}
		
			GameObject obj = new GameObject();
			obj.name = "butler_whole";
			obj.transform.parent = groupObject.transform;
			obj.transform.localPosition = Vector3.zero;
			
			GMSprite spr = obj.AddComponent<GMSprite>();
			spr.SetSpriteDetails("SpriteCollections/buttons", "butler_whole");

			
		}
		
		void SetupAsstGroup(GameObject groupObject, int id)
		{
			
			// True only for the assistant whose part AssistantManager is reporting. hoverIndex is
			// that part's index into _partNames and _partPositions.
			bool isHovering = (id == AssistantManager.GetInstance()._bodypartAsstID);
			int hoverIndex = (int) AssistantManager.GetInstance()._bodyPart;
			
			string collection = "SpriteCollections/buttons";
			

			
			GameObject bodyParts = new GameObject();
			bodyParts.name = "asstparts_" + id.ToString();
			bodyParts.transform.parent = groupObject.transform;
			bodyParts.transform.localPosition = Vector3.zero;
			
			for (int idx = 0; idx < 5; idx++)
			{
				bool create = false;
				string part = _partNames[idx];
	
				// The highlighted part is always created with its _hover sprite. Other parts are
				// created only if the profile count for that part is above 0.
				if (idx == hoverIndex && isHovering)
				{
					create = true;
					
					part = part + "_hover";
					
					
					
					// Both offsets are relative to the notification, which is the particles'
					// parent, so their sum puts the particles on the part; z is then pulled 1
					// lower.
					Vector3 particlePos = (_partPositions[idx] + groupObject.transform.localPosition);
					
					particlePos.z += -1f;
					_particles._gameObject.transform.localPosition = particlePos;
					
					Vector3 worldPos = _particles._gameObject.transform.position;
					worldPos.z -= 0.5f;
					// Example: if the particles are at world y 3.2 and the notification is at y
					// 1.0, the stored y is 2.2.
					worldPos.y -= gameObject.transform.position.y;
					_partWorldPosition = worldPos;
				}
				
				else if (PlayerDataManager.GetInstance().GetActiveProfile().GetAssistantBodyPart(id, idx) > 0)
				{
					create = true;
				}
				
				if (create)
				{
					GameObject bpObj = new GameObject();
					bpObj.name = part;
					bpObj.transform.parent = bodyParts.transform;
					bpObj.transform.localPosition = _partPositions[idx];
					
					GMSprite bpSpr = bpObj.AddComponent<GMSprite>();
					bpSpr.SetSpriteDetails(collection, part);
					
					// Index 3 is the second arm, drawn as a mirrored copy of the first.
					if (idx == 3)
					{
						bpSpr.FlipX();
					}
					
					// feet are slightly different heights so need the 2nd one
					if (idx == 4)
					{
						// The foot at index 4 is flipped. A second, unflipped foot sprite is added
						// at position 5.
						bpSpr.FlipX();
						GameObject bpObj2 = new GameObject();
						bpObj2.name = part + "2";
						bpObj2.transform.parent = bodyParts.transform;
						bpObj2.transform.localPosition = _partPositions[idx+1];
					
						GMSprite bpSpr2 = bpObj2.AddComponent<GMSprite>();
						bpSpr2.SetSpriteDetails(collection, part);
					}
					
					// we make the part invisible and hide it behind the complete assistant. They are overlapping so fade in effect doesnt work (so need to hide the part)
					// We will need to make it visible when the animation triggers the fade event
					if (idx == hoverIndex && isHovering)
					{
						// Only the first sprite of the highlighted part is kept here and hidden;
						// OnShowCollection makes it visible.
						_partSprite = bpSpr;
						_partSprite.SetAlpha(0f);
					}
					
				}
				
				
			}
			
			// _voltInEffect is set only here. OnShowCollection skips the volt effect when it is
			// missing.
			if (isHovering)
			{
				// _voltPartsObj keeps the parts container so HideVoltParts can deactivate it.
				_voltPartsObj = bodyParts;
				
				GameObject voltObject = (GameObject)Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/AssistantVoltIn"));
				if (voltObject != null)
				{
					voltObject.name = "Volt in effect";
					voltObject.transform.parent = groupObject.transform;
					voltObject.transform.localPosition = new Vector3(0f, 0f, -1f);
					
					_voltInEffect = voltObject.AddComponent<AssistantVoltIn>();
					_voltInEffect.SetState (AssistantVoltInState.HIDDEN);
				}
				
				else
				{
					Debug.LogWarning ("AssistantVoltIn is NULL");
				}
			}
		}
		
		public void Hide()
		{
			// Stops the particles before deactivating, so they don't keep playing while hidden.
			if (_particles != null)
			{
				_particles.Stop();
			}
			
			gameObject.SetActive(false);
		}
		
		public void Show()
		{
			
			gameObject.SetActive(true);
			// Plays the clip stored in _animation.
			gameObject.animation.Play(_animation);
			
			AppManager.GetInstance().PlaySFX("butler", false);
		}
		
		public Vector3 GetPartPosition()
		{
			return _partWorldPosition;
		}
		
		public void ShowSpritePart()
		{
			if (_partSprite != null)
			{
				_partSprite.SetAlpha(1f);
			}	
		}

		public void OnShowCollection()
		{
			if (_particles != null)
			{
				_particles.Play();
			}
			
			ShowSpritePart();
			
			AssistantManager.GetInstance().SetBodyPartVisible(false);

			int id = AssistantManager.GetInstance()._bodypartAsstID;

			// pause animation and play volt effect
			if (_voltInEffect != null && PlayerDataManager.GetInstance().GetActiveProfile().IsAssistantComplete(id))
			{
				// Speed 0 freezes the clip in place; ResumeAnimation restores speed 1 when the
				// volt effect's end event fires.
				gameObject.animation[_animation].speed = 0f;
				_voltInEffect.SetState(AssistantVoltInState.FADE_PARTS);
				_voltInEffect._voltshowEvent = new AssistantVoltIn.VoltShowEvent(HideVoltParts);
				_voltInEffect._voltEndEvent = new AssistantVoltIn.VoltEndEvent(ResumeAnimation);

			}
			
		}
		
		public void HideVoltParts()
		{
			if (_voltPartsObj != null)
			{
				// Hides the loose part sprites and switches the group's outline to
				// butler_outline1, the same sprite complete groups use in AssistantUpgradeGroup.
				_voltPartsObj.SetActive(false);

			}		
			
			GameObject asstGroup = _voltPartsObj.transform.parent.gameObject;
			GMSprite outlineSprite = asstGroup.GetComponent<GMSprite>();
			if (outlineSprite != null)
			{
				int outlineID = outlineSprite.GetSpriteIdByName("butler_outline1");
				outlineSprite.SwitchCollectionAndSprite(outlineSprite.Collection, outlineID);
			}
		}
		
		public void ResumeAnimation()
		{
			gameObject.animation[_animation].speed = 1f;
		}
		
}
