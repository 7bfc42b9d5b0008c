/*
 * Loads the decrypted random-table XML into a dictionary keyed by table index, clearing it first.
 * Each RANDOM_TABLE directly under the root gives an index and object type. Each of its
 * OBJECT_LIST children becomes one list of OBJECT entries, each with a key value and rate, kept in
 * document order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

public class NsRandomTableParser
{
	public static bool Load( ref Dictionary<Int32, NsRandomTableScript> groupMap )
	{
		groupMap.Clear();

		XmlDocument doc = NsSecurity.LoadXmlDecrypt( "ScriptEncrypted/RandomTable" );
		XmlElement root = doc.DocumentElement;
		{
			// SCRIPT
			XmlNodeList tables = root.SelectNodes( "RANDOM_TABLE" );
			for( int i = 0; i < tables.Count; ++i )
			{
				XmlElement table = tables[i] as XmlElement;
				NsRandomTableScript s = new NsRandomTableScript();
				s._index				= NsStringUtil.ToInt( table.GetAttribute( "INDEX" ), 0 );
				s._type					= NsStringUtil.ToEnum<GameObjectType>( table.GetAttribute( "TYPE" ), GameObjectType.None );
				

				XmlNodeList objectLists =  table.SelectNodes( "OBJECT_LIST" );
				for( int j = 0; j < objectLists.Count; ++j )
				{
					XmlElement objectList = objectLists[j] as XmlElement;
					NsRandomTableObjectListScript tableObjectList = new NsRandomTableObjectListScript();

					XmlNodeList objects = objectList.SelectNodes( "OBJECT" );
					for( int k = 0; k < objects.Count; ++k )
					{
						XmlElement object_ = objects[k] as XmlElement;
						NsRandomTableObjectScript tableObject = new NsRandomTableObjectScript();
						// A missing KEYVALUE or RATE becomes 0 here, so the constructor's
						// INVALID_KEYVALUE (-1) does not survive parsing.
						tableObject._keyValue =  NsStringUtil.ToInt( object_.GetAttribute( "KEYVALUE" ), 0 );
						tableObject._rate = NsStringUtil.ToInt( object_.GetAttribute( "RATE" ), 0 );
						tableObjectList._objects.Add( tableObject );
					}

					s._objectList.Add( tableObjectList );
				}

				// Add throws ArgumentException if two tables share an index.
				groupMap.Add( s._index, s );
			}
		}
		return true;
	}
}
