/*
 * Tracks a quest goal of buying items. Init stores the target kind, the accepted ids and the
 * required quantity, then seeds Counter with matching objects already in the scene. While
 * registered, OnBuy listens to the buy events of GUIBoxOfStuff, Stack and Product, and reports one
 * unit to UpdateQuest for each bought Container, Product or Tool whose id is in TargetIds.
 * ReloadDescription fills the localized quest text with the quantity and the first target's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RecipeDescriptions;
using UnityEngine;
using LanleTix;

namespace CS.Quests
{
	public class QIBuyItems : QuestItem
	{
		[ReadOnly] public QIBuyTarget TargetType;
		[ReadOnly] public List<int> TargetIds;
		public void Init(QIBuyTarget targetType, List<int> ids, int itemsCount)
		{
			TargetType = targetType;
			TargetIds = ids;
			TargetQuantity = itemsCount;
			// Objects already present count toward the goal. For example, two matching containers
			// in the scene with itemsCount 5 start the counter at 2 of 5.
			Counter = ExistingObjectCount();
			Init();
		}

		string LocalizedTargetName()
		{

			string name = string.Empty;
			switch (TargetType)
			{
				case QIBuyTarget.Container:
					{
						// Only the first id names the target, so TargetIds needs at least one
						// entry. For example, Container with id 4 gives the key container_4.
						name = "container_" + TargetIds[0];
						break;
					}
				case QIBuyTarget.Product:
					{
						name = "product_" + TargetIds[0];
						break;
					}
				case QIBuyTarget.Tool:
					{
						name = "tool_" + TargetIds[0];
						break;
					}
			}

			return Localization.Get(name);
		}

		// Called when OnBuy event gets released
		public void OnBuy(Clickable item)
		{
			switch (TargetType)
			{
				case QIBuyTarget.Container:
					// An item of another type, or with an id outside TargetIds, is ignored; each
					// matching event adds exactly one.
					if (item is Container && TargetIds.Contains((item as Container).id))
					{
						UpdateQuest(1);
					}
					break;
				case QIBuyTarget.Product:
					if (item is Product && TargetIds.Contains((item as Product).ID))
					{
						UpdateQuest(1);
					}
					break;
				case QIBuyTarget.Tool:
					if (item is Tool && TargetIds.Contains((item as Tool).id))
					{
						UpdateQuest(1);
					}
					break;
			}
		}

		private int ExistingObjectCount()
		{
			switch (TargetType)
			{
				case QIBuyTarget.Container:
					return UnityEngine.Object.FindObjectsOfType<Container>().Count(x => TargetIds.Contains(x.id));
				case QIBuyTarget.Product:
					// Product targets are counted here through ProductPart objects in the scene,
					// while OnBuy matches Product items.
					return FindObjectsOfType<ProductPart>().Count(x => TargetIds.Contains(x.ID));
				case QIBuyTarget.Tool:
					return FindObjectsOfType<MovableTool>().Count(x => TargetIds.Contains(x.id));
				default:
					return 0;
			}
		}

		protected override void RegisterObject()
		{
			base.RegisterObject();
			// These three static subscriptions are mirrored one for one in UnregisterObject.
			GUIBoxOfStuff.OnBuy += OnBuy;
			Stack.OnBuy += OnBuy;
			Product.OnBuy += OnBuy;
		}

		protected override void UnregisterObject()
		{
			base.UnregisterObject();
			GUIBoxOfStuff.OnBuy -= OnBuy;
			Stack.OnBuy -= OnBuy;
			Product.OnBuy -= OnBuy;
		}

		protected override void ReloadDescription(string lang)
		{
			string goalCount = TargetQuantity.ToString();
			string goalName = LocalizedTargetName().FormatColor(RecipeDescription.Colors[TextColor.Orange]);
			string complete = CompleteState(Counter, TargetQuantity);
			// [A] becomes the quantity and [B] the orange target name, then the counter state from
			// CompleteState is appended.
			string description = Localization.Get("quest_buy_items").Replace("[A]", goalCount).Replace("[B]", goalName) + complete;
			base.ReloadDescription(description);
		}
	}
}
