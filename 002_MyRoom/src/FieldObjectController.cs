/*
 * Wraps an instantiated field object in the scene, so the manager can destroy, hide or show it.
 */
using UnityEngine;

public class FieldObjectController : MonoBehaviour
{
	private FieldObjectElement _element;

	/// <summary>
	/// Instantiates the resource at the element's stored position and rotation, then attaches this
	/// component and links the element.
	/// </summary>
	public static FieldObjectController Create(Object resource,FieldObjectElement element)
	{
		GameObject	obj = Instantiate(resource) as GameObject;

		obj.transform.position = element.position;
		obj.transform.rotation = element.rotation;

		FieldObjectController controller = obj.AddComponent<FieldObjectController>();
		controller.element = element;

		return	controller;
	}

	public FieldObjectElement	element
	{
		get { return _element; }
		set { _element = value; }
	}

	public	void	Delete()
	{
		Destroy(gameObject);
	}

	public	void	Hide()
	{
		gameObject.SetActive(false);
	}

	public	void	Appear()
	{
		gameObject.SetActive(true);
	}
}
