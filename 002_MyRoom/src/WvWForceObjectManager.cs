/*
 * Spawns and switches the field objects tied to each force type. The manager looks up every entry
 * for a field and wraps each in a WvWForceObject. It loads the entries of the current force type
 * one after another, then starts loading the rest without waiting. Each object remembers its
 * active flag and any delete request, and applies both once its prefab is instantiated, so calls
 * made during loading still take effect.
 */
using System.Collections;
using UnityEngine;

public class WvWForceObject {

	GameObject m_game_object;
	int        m_force_type;
	bool       m_active;
	bool       m_delete;

	public int force_type {
		get {
			return m_force_type;
		}
		set {
			m_force_type = value;
		}
	}

	public void SetActive( bool active ) {
		m_active = active;
		if( m_game_object != null ) {
			m_game_object.SetActive( active );
		}
	}

	public Coroutine CreateForceObjectStart
	(
		string     resource_path,
		Vector3    position,
		Quaternion rotation
	) {
		return CommonUtilBase.StartCoroutine( CreateForceObjectTask( resource_path , position , rotation ) );
	}

	public IEnumerator CreateForceObjectTask
	(
		string     resource_path,
		Vector3    position,
		Quaternion rotation
	) {
		UnityEngine.Object prefab = null;

		if( string.IsNullOrEmpty( resource_path ) == false ) {

			AssetBundleManager.LoadResourceStart( ( string arg1 , UnityEngine.Object arg2 ) => {
				prefab = arg2;
			} , resource_path );
		}

		// Polls once per frame until the load callback has delivered a prefab.
		while( true ) {
			if( prefab ) {
				break;
			}
			yield return null;
		}

		m_game_object = Object.Instantiate( prefab ) as GameObject;

		m_game_object.transform.position = position;
		m_game_object.transform.rotation = rotation;

		// Applies the value SetActive last stored, which may have changed while the prefab was
		// loading.
		m_game_object.SetActive( m_active );

		if( m_delete ) {
			DeleteForceObject();
		}
	}

	public void DeleteForceObject() {
		if( m_game_object != null ) {
			Object.Destroy( m_game_object );
		}
	}

	/// <summary>
	/// Setting the flag makes an object that is still loading destroy itself as soon as it is
	/// instantiated.
	/// </summary>
	public void Delete() {
		DeleteForceObject();
		m_delete = true;
	}
}

public class WvWForceObjectManager {

	WvWForceObject[] m_force_objects = new WvWForceObject[ 0 ];

	public IEnumerator CreateForceObjectTask
	(
		int field_no,
		int force_type
	) {
		WvWForceObject[] list = m_force_objects;

		for( int i = 0 ; i < list.Length ; i++ ) {
			if( list[ i ] != null ) {
				list[ i ].Delete();
			}
		}

		WvWForceObjectElement[] items = GlobalResources.GLOBAL_RESOURCES.wvwForceObjectData.FindAll( field_no );

		WvWForceObject[] objects = new WvWForceObject[ items.Length ];
		m_force_objects = objects;

		for( int i = 0 ; i < items.Length ; i++ ) {
			WvWForceObject        copy = new WvWForceObject();
			objects[ i ] = copy;
			WvWForceObjectElement item = items[ i ];

			copy.force_type = item.force_type;
			copy.SetActive( force_type == item.force_type );

			if( item.force_type == force_type ) {
				yield return objects[ i ].CreateForceObjectStart( item.resource_path , item.position , item.rotation );
				// If another call or Clear replaced the array during the wait, this run stops and
				// leaves the remaining entries unloaded.
				if( m_force_objects != objects ) {
					yield break;
				}
			}
		}

		// Entries of other force types load in the background, so SetForceType can switch to them
		// later.
		for( int i = 0 ; i < items.Length ; i++ ) {
			WvWForceObjectElement item = items[ i ];

			if( item.force_type != force_type ) {
				m_force_objects[ i ].CreateForceObjectStart( item.resource_path , item.position , item.rotation );
			}
		}
	}

	public void SetForceType( int force_type ) {
		WvWForceObject[] list = m_force_objects;

		for( int i = 0 ; i < list.Length ; i++ ) {
			WvWForceObject item = list[ i ];
			item.SetActive( item.force_type == force_type );
		}
	}

	public void Clear() {
		WvWForceObject[] list = m_force_objects;

		for( int i = 0 ; i < list.Length ; i++ ) {
			WvWForceObject item = list[ i ];
			if( item != null ) {
				item.Delete();
			}
		}
		m_force_objects = new WvWForceObject[ 0 ];
	}
}
