/*
 * Builds map-tool objects by type. Player, NPC and world-object points are bare GameObjects with
 * the matching point component. Collider types instantiate a prefab that is loaded into a static
 * field on first need, add a trigger point and set each collider's trigger and enabled flags.
 * After a successful build, the map type and the prefab path used are stored on the object's
 * map-tool component; a failed load or an unknown type logs an error and returns null.
 */
using UnityEngine;

public class NsMapToolObjectFactory
{
	public const string eventColliderPath = "Prefab/Collider/colliderPrefab";
	public const string visibleWallColliderPath = "Prefab/Collider/opaqueColliderPrefab";
	public const string visibleEventColliderPath = "Prefab/Collider/transparentColliderPrefab";

	/// <summary>
	/// Static prefab caches shared by all calls; each CreateObject case loads into its field only
	/// while that field is still null.
	/// </summary>
	public static Object genPointSource = null;
	public static Object eventBoxSource = null;
	public static Object eventSphereSource = null;
	public static Object wallBoxSource = null;
	public static Object visibleEventBoxSource = null;

	public NsMapToolObjectFactory()
	{	
	}

	public static GameObject CreateObject(MapObjectType type)
	{
		// Stays empty for the three point types, so their modelName ends up as an empty string.
		string collisionModelPath = string.Empty;
		GameObject obj = null;

		switch(type)
		{
		case MapObjectType.Player:
			{
				obj = new GameObject();
				obj.AddComponent<NsMapToolPlayerGenPoint>();		
			}
			break;

		case MapObjectType.Npc:
			{
				obj = new GameObject();
				obj.AddComponent<NsMapToolNpcGenPoint>();	
			}
			break;

		case MapObjectType.WorldObject:
			{
				obj = new GameObject();
				obj.AddComponent<NsMapToolWorldObjectGenPoint>();	
			}
			break;

		case MapObjectType.EventBox:
			{
				// A failed load leaves the field null, so the next call tries to load again.
				if(null == eventBoxSource)
					eventBoxSource = NsResourceManager.LoadNotCaching<GameObject>(eventColliderPath, null);

				if(null == eventBoxSource)
				{
					NsLog.Error("Fail to instantiate eventBox.");
					// This break leaves the whole switch with obj still null, so the method
					// returns null and skips the final setup.
					break;
				}
					
				collisionModelPath = eventColliderPath;
				obj = MonoBehaviour.Instantiate( eventBoxSource ) as GameObject;
				obj.AddComponent<NsMapToolTriggerGenPoint>();	
				
				// The prefab must carry an NsCollider. Its box collider is enabled as a trigger,
				// so it reports overlaps without blocking movement.
				NsCollider collider = obj.GetComponent<NsCollider>();
				BoxCollider boxCollider = collider.GetBoxCollider();
				
				boxCollider.enabled = true;
				boxCollider.isTrigger = true;
			}
			break;
	
		case MapObjectType.EventSphere:
			{
				if(null == eventSphereSource)
					eventSphereSource = NsResourceManager.LoadNotCaching<GameObject>(eventColliderPath, null);

				if(null == eventSphereSource)
				{
					NsLog.Error("Fail to instantiate eventSphere.");
					break;
				}
					
				collisionModelPath = eventColliderPath;
				obj = MonoBehaviour.Instantiate( eventSphereSource ) as GameObject;
				obj.AddComponent<NsMapToolTriggerGenPoint>();
	
				NsCollider collider = obj.GetComponent<NsCollider>();
				SphereCollider sphereCollider = collider.GetSphereCollider();
				
				sphereCollider.enabled = true;
				sphereCollider.isTrigger = true;
			}
			break;

		case MapObjectType.Wall:
			{
				// A wall reuses the event box prefab and cache but makes the box solid (isTrigger
				// false) and marks the point NoRespawn.
				if(null == eventBoxSource)
					eventBoxSource = NsResourceManager.LoadNotCaching<GameObject>(eventColliderPath, null);

				if(null == eventBoxSource)
				{
					NsLog.Error("Fail to instantiate eventBox.");
					break;
				}
					
				collisionModelPath = eventColliderPath;
				obj = MonoBehaviour.Instantiate( eventBoxSource ) as GameObject;
				NsMapToolTriggerGenPoint mapGenPoint = obj.AddComponent<NsMapToolTriggerGenPoint>();	
				mapGenPoint._respawnType =  RespawnType.NoRespawn;
				
				NsCollider collider = obj.GetComponent<NsCollider>();
				BoxCollider boxCollider = collider.GetBoxCollider();
				
				boxCollider.enabled = true;
				boxCollider.isTrigger = false;
			}
			break;

		case MapObjectType.VisibleWall:
		case MapObjectType.SimpleGround:
			{
				// VisibleWall and SimpleGround share one prefab and cache; every Collider on the
				// instance is made solid and enabled, not only a box.
				if(null == wallBoxSource)
					wallBoxSource = NsResourceManager.LoadNotCaching<GameObject>(visibleWallColliderPath, null);

				if(null == wallBoxSource)
				{
					NsLog.Error("Fail to instantiate VisibleWall.");
					break;
				}
					
				collisionModelPath = visibleWallColliderPath;
				obj = MonoBehaviour.Instantiate( wallBoxSource ) as GameObject;
				NsMapToolTriggerGenPoint mapGenPoint = obj.AddComponent<NsMapToolTriggerGenPoint>();	
				mapGenPoint._respawnType =  RespawnType.NoRespawn;
				
				Collider[] colliders = obj.GetComponents<Collider>();
				foreach(Collider item in colliders){
					item.isTrigger = false;
					item.enabled = true;
				}			
			}
			break;

		case MapObjectType.VisibleEventBox:
			{
				// Works like the visible wall, but uses the transparent prefab path and turns
				// every collider into a trigger.
				if(null == visibleEventBoxSource)
					visibleEventBoxSource = NsResourceManager.LoadNotCaching<GameObject>(visibleEventColliderPath, null);

				if(null == visibleEventBoxSource)
				{
					NsLog.Error("Fail to instantiate VisibleWall.");
					break;
				}
					
				collisionModelPath = visibleEventColliderPath;
				obj = MonoBehaviour.Instantiate( visibleEventBoxSource ) as GameObject;
				NsMapToolTriggerGenPoint mapGenPoint = obj.AddComponent<NsMapToolTriggerGenPoint>();	
				mapGenPoint._respawnType =  RespawnType.NoRespawn;
				
				Collider[] colliders = obj.GetComponents<Collider>();
				foreach(Collider item in colliders){
					item.isTrigger = true;
					item.enabled = true;
				}			
			}
			break;

		default:
			NsLog.Error("Fail to create MapObject. type: {0}", type);
			break;
		}
		
		// Each branch that sets obj adds a component deriving from NsMapToolObject, so
		// GetComponent finds one here.
		if(null != obj) {
			NsMapToolObject mapToolObject = obj.GetComponent<NsMapToolObject>();
			mapToolObject.mapObjectType = type;
	        // Records which prefab path built the object, or the empty string for point types.
	        mapToolObject.modelName = collisionModelPath;
		}

		return obj;
	}
}
