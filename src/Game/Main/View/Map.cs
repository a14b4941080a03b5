/*
 * Loads a numbered map prefab asynchronously, instantiates it and caches its named layer
 * transforms, then fires LOAD_COMPLETE on itself so listeners know the fields are ready. mapId
 * must be set before Init, since both the folder and the asset name come from it; e.g. mapId 3
 * loads "Map3.prefab" from "prefabs/map/map3". ClearMap destroys the instance.
 */
using Game.Const;
using Game.Core;
using Game.Core.Loader;
using Game.Main;
using Game.Main.Event;
using UnityEngine;

namespace Game.Main.View
{
public class Map : EventObject
{
	public int mapId;
	public Transform map;
	public Transform sceneLayer;
	public Transform sceneLayerItem;
    public Transform sceneLayerAudio;
    public Transform sceneLyaerFront;
    public float sceneLayerBorder;
	public Transform distLayer;
	public Transform distLayerItem;
	public Transform groundTrans;

	public override void Init ()
	{
		ResourceLoader rl = new ResourceLoader("prefabs/map/map" + mapId, "Map" + mapId + ".prefab", false);
        rl.Bind (LoadEvent.LOAD_COMPLETE, OnResourceLoadComplete);
        rl.Load ();
	}

    private void OnResourceLoadComplete(BaseEvent evt)
	{
		ResourceLoader rl = evt.sender as ResourceLoader;

        GameObject go = GameObject.Instantiate (rl.resource as GameObject);
        map = go.transform;
        map.name = "Map";
        map.localPosition = new Vector3(0, 0, 0);

		sceneLayer = map.Find ("SceneLayer");
		sceneLayerItem = sceneLayer.Find ("Item");
        // Border's x is read before SceneLayer is moved to the origin, so it reflects the position
        // the prefab was instantiated with.
        sceneLayerBorder = sceneLayer.Find("Border").transform.position.x;
        sceneLayerAudio = sceneLayer.Find("Audio");

        sceneLayer.position = new Vector3(0, 0, 0);

        Transform t = sceneLayer.Find("Texture");
        t.position = new Vector3(0, 0, ZAxisConst.SCENE_LAYER_TEXTURE_Z);

        // Front is optional; only when it exists is it pinned back to z 0, after its parent
        // Texture was pushed to SCENE_LAYER_TEXTURE_Z.
        sceneLyaerFront = sceneLayer.Find("Texture/Front");
        if (sceneLyaerFront != null)
        {
            sceneLyaerFront.position = new Vector3(0, 0, 0);
        }

        distLayer = map.Find ("DistLayer");
		distLayerItem = distLayer.Find ("Item");

		groundTrans = map.Find ("Ground");

        // The loader is released once the instance exists, and the event is fired last so handlers
        // see every field assigned.
        rl.Destroy ();

        Fire(new BaseEvent(LoadEvent.LOAD_COMPLETE));
	}

    public void UpdateLayerPosition(float scale)
    {
    }

    public void ClearMap()
    {
        // Setting map to null makes repeated calls do nothing.
        if (map != null)
        {
            GameObject.Destroy(map.gameObject);
            map = null;
        }
    }

}
}
