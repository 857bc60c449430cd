/*
 * Unity component that stores a recipe element and an integer index, both freely settable.
 */
using UnityEngine;

public class ClientRecipeContainer : MonoBehaviour {

    ClientRecipesElement m_recipe_element;

    public ClientRecipesElement recipe_element {
        get { return m_recipe_element; }
        set { m_recipe_element = value; }
    }


    public int Index {
        get;
        set;
    }
}
