/*
 * Passes when one of the chosen objects enters this trigger area. Start collects the objects of
 * objectType whose ids are listed, and OnTriggerEnter matches the entering collider against their
 * hierarchies. Apply reports either a standard quest built from textIds and targetId or a move-to
 * quest linked to this condition. When something subscribes to OnFinish, it takes over from
 * FinishQuests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CS.Quests {
    public class CSQCObjectInArea : CSQuestCondition {

        public ObjectType objectType;
        public List<int> objectIds;

        private Collider collider;

        public List<Component> selectedObjects;

        public bool createStandardQuest;

        public string[] textIds;
        public string targetId;

        public event Action OnFinish;

        public override void Apply() {
            base.Apply();

            if (createStandardQuest) {
                createdQuests.Add(QuestsPanel.Me.ReportStandardQuest(TargetStep, textIds, targetId));
            } else {
                createdQuests.Add(QuestsPanel.Me.ReportQuestMoveTo(TargetStep, this));
            }
        }

        /// <summary>
        /// Finds the scene objects of the given type whose id is in objectIds; any other type
        /// yields null.
        /// </summary>
        protected List<Component> ExistingObjects(ObjectType type) {

            switch (type) {
                case ObjectType.Product:
                    return FindObjectsOfType<Product>().Where(x => objectIds.Contains(x.ID)).Select(x => x as Component).ToList();
                case ObjectType.ProductPart:
                    return FindObjectsOfType<ProductPart>().Where(x => objectIds.Contains(x.ID)).Select(x => x as Component).ToList();
                case ObjectType.Container:
                    return FindObjectsOfType<Container>().Where(x => objectIds.Contains(x.id)).Select(x => x as Component).ToList();
                case ObjectType.MovableTool:
                    return FindObjectsOfType<MovableTool>().Where(x => objectIds.Contains(x.id)).Select(x => x as Component).ToList();
                case ObjectType.BoxOfStuff:
                    return FindObjectsOfType<BoxOfStuff>().Where(x => objectIds.Contains(x.id)).Select(x => x as Component).ToList();
                default:
                    return null;
            }
        }

        private void Awake() {
            collider = GetComponentInChildren<Collider>();
        }

        /// <summary>
        /// Runs only once, so objects created later are not in selectedObjects and cannot pass the
        /// condition.
        /// </summary>
        private void Start() {
            selectedObjects = ExistingObjects(objectType);
        }

        private void OnTriggerEnter(Collider other) {
            foreach (Component c in selectedObjects) {
                // Child colliders count too, so touching any part of an object's hierarchy is a
                // match; each matching object in the list fires once.
                if (c.GetComponentsInChildren<Collider>().Contains(other)) {
                    if (OnFinish != null) {
                        OnFinish();
                    } else {
                        FinishQuests();
                    }
                }
            }
        }
    }
}
