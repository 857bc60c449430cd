/*
 * Assembles a furniture category select window by running the builder's steps in a fixed order,
 * then returns the finished window.
 */
using UnityEngine;

namespace MyRoom
{
    public class FurnitureCategorySelectWindowDirector
    {
        public FurnitureCategorySelectWindow Create(IFurnitureCategorySelectWindowBuilder builder)
        {
            builder.CreateWindow();
            builder.SetFurnitureCategories();
            builder.SetOKButtonCommand();
            builder.SetCancelButtonCommand();
            return builder.GetWindow();
        }
    }
}
