using System.Reflection;

namespace Assets.Scripts.Utilities
{
    public static class CardChange
    {
        /// <summary>
        /// Swaps the card data of the two models in place (every settable CardModel property, ids and
        /// battle flags included), so each view keeps its own object and shows the other card.
        /// </summary>
        public static void Change(CardModel first, CardModel second)
        {
            foreach (var property in typeof(CardModel).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (!property.CanWrite)
                {
                    continue;
                }
                var value = property.GetValue(first, null);
                property.SetValue(first, property.GetValue(second, null), null);
                property.SetValue(second, value, null);
            }
        }
    }
}
