/*
 * Plain data passed to BubbleController: a title, a world position, an icon, a description, and
 * income and price resource lists. The constructor stores the lists by reference, so later changes
 * to them show through.
 */
using UnityEngine;

namespace game
{
    public class BubbleInfo
    {
        public BubbleInfo(string title, Vector3 position, Sprite icon, string description, ResourceList incomeRes,
            ResourceList priceRes)
        {
            Title = title;
            Position = position;
            Icon = icon;
            Description = description;
            IncomeRes = incomeRes;
            PriceRes = priceRes;
        }

        public string Title;
        public Vector3 Position;
        public Sprite Icon;
        public string Description;
        public ResourceList IncomeRes;
        public ResourceList PriceRes;
    }
}
