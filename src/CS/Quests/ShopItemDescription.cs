using System;
using System.Collections.Generic;

namespace CS.Quests {
    /// <summary>
    /// A purchase a cook school lesson asks for: how many items of a kind, and which item ids count.
    /// </summary>
    [Serializable]
    public class ShopItemDescription {
        public QIBuyTarget Type;
        public List<int> AcceptableIds = new List<int>();
        public int Quantity = 1;
    }
}
