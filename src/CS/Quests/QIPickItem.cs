/*
 * Tracks a quest goal of picking up an item. Init stores the object type and the accepted ids,
 * then checks what the player already holds, so an item in hand counts at once. Pick-ups from
 * ActionsManager.OnPickUp and purchases from GUIBoxOfStuff.OnBuy both go through the IMovable
 * overload of OnPickUp. That overload casts to the target type and reports one unit on an id
 * match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RecipeDescriptions;
using UnityEngine;
using LanleTix;

namespace CS.Quests
{
	public class QIPickItem : QuestItem
	{
		[ReadOnly] public ObjectType TargetType;
		[ReadOnly] public List<int> TargetIds;

		// Called by QC on setup
		public void Init(ObjectType type, List<int> ids)
		{
			TargetType = type;
			TargetIds = ids;
			Init();
			// ActiveMovable may be null; every case then fails its null check and nothing is
			// counted.
			OnPickUp(Player.Me.ActiveMovable);
		}

		public string LocalizedTargetName()
		{
			// Product and ProductPart share the product_ key, and BoxOfStuff and DummyMovable
			// share dummy_. Any other type returns the literal Error? without a lookup.
			switch (TargetType)
			{
				case ObjectType.Product:
				case ObjectType.ProductPart:
					return Localization.Get("product_" + TargetIds[0]);
				case ObjectType.Container:
					return Localization.Get("container_" + TargetIds[0]);
				case ObjectType.MovableTool:
					return Localization.Get("tool_" + TargetIds[0]);
				case ObjectType.BoxOfStuff:
				case ObjectType.DummyMovable:
					return Localization.Get("dummy_" + TargetIds[0]);
				default:
					return "Error?";
			}
		}

		// Called when ActionsManager.OnPickUp event gets released
		void OnPickUp(IMovable movable)
		{
			switch (TargetType)
			{
				case ObjectType.Product:
					Product product = movable as Product;
					// A Product counts only when its group is set.
					if (product != null && product.group != null && TargetIds.Contains(product.ID))
					{
						UpdateQuest(1);
					}
					break;
				case ObjectType.ProductPart:
					ProductPart part = movable as ProductPart;
					// A ProductPart counts only when its stats are set.
					if (part != null && part.stats != null && TargetIds.Contains(part.ID))
					{
						UpdateQuest(1);
					}
					break;
				case ObjectType.Container:
					Container container = movable as Container;
					if (container != null && TargetIds.Contains(container.id))
					{
						UpdateQuest(1);
					}
					break;
				case ObjectType.MovableTool:
					MovableTool tool = movable as MovableTool;
					if (tool != null && TargetIds.Contains(tool.id))
					{
						UpdateQuest(1);
					}
					break;
				case ObjectType.BoxOfStuff:
					BoxOfStuff boxOfStuff = movable as BoxOfStuff;
					if (boxOfStuff != null && TargetIds.Contains(boxOfStuff.id))
					{
						UpdateQuest(1);
					}
					break;
				case ObjectType.DummyMovable:
					DummyMovable dummyMovable = movable as DummyMovable;
					if (dummyMovable != null && TargetIds.Contains(dummyMovable.id))
					{
						UpdateQuest(1);
					}
					break;
			}
		}

		/// Same as OnPickUp
		void OnPickUp(Clickable c)
		{
			// A Clickable that is not an IMovable becomes null here, so no case matches.
			OnPickUp(c as IMovable);
		}

		protected override void RegisterObject()
		{
			base.RegisterObject();
			ActionsManager.OnPickUp += OnPickUp;
			GUIBoxOfStuff.OnBuy += OnPickUp;
		}

		protected override void UnregisterObject()
		{
			base.UnregisterObject();
			ActionsManager.OnPickUp -= OnPickUp;
			GUIBoxOfStuff.OnBuy -= OnPickUp;
		}

		protected override void ReloadDescription(string lang)
		{
			string goalName = LocalizedTargetName().FormatColor(RecipeDescription.Colors[TextColor.Orange]);
			string complete = CompleteState(Counter, TargetQuantity);
			string description = Localization.Get("quest_pick_up").Replace("[A]", goalName) + complete;
			base.ReloadDescription(description);
		}
	}
}
