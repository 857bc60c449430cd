/*
 * Creates a named GameObject whose DidImageWriteToAlbum method forwards its string to a settable
 * callback, or ignores it when none is set.
 */
using System;
using UnityEngine;

public class MessageReceiver : MonoBehaviour {

	private Action<string> m_callback;

	public static MessageReceiver Create( string name ) {
		var component = ( new GameObject( name ) ).AddComponent<MessageReceiver>();
		return component;
	}

	public Action<string> callback {
		set {
			m_callback = value;
		}
	}

	public void DidImageWriteToAlbum( string message ) {
		if( m_callback != null ) {
			m_callback( message );
		}
	}
}
