/*
 * Loads a sprite sheet through SpriteLoader and shows one sprite from it on a UI Image. The Image
 * is either on a given transform or on a new GameObject created under parent when the load
 * completes. A caller sets path and resourceName through a constructor or SetImage, and Init
 * starts the load. OnLoadComplete then picks the sprite, applies the stored color, enables the
 * image, sets it to native size and runs completeAction. A found Image stays disabled from
 * construction until the first load finishes.
 */
using Game.Const;
using Game.Core;
using Game.Core.Loader;
using Game.Main.Event;
using Game.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Main.View
{
	public class ImageContainer
	{
		public string path;
		public string resourceName;
		public string spriteName;
		public Transform transform;

		public Transform parent ;
		public Image image;

		private SpriteLoader loader;
		private int layer = LayerConst.UI;
		private Color color = Color.white;

		public System.Action completeAction;

		public ImageContainer(Transform transform = null)
		{
			this.transform = transform;
			if (transform != null) {
				this.image = transform.gameObject.GetComponent<Image>();
			}
			if(null != image){
				this.image.enabled=false;
			}
		}

		public ImageContainer (string path, string resourceName,Transform transform = null, string spriteName = "", int layer = LayerConst.UI)
		{
			this.path = path;
			this.resourceName = resourceName;
			this.transform = transform;
			if (transform != null) {
				this.image = transform.gameObject.GetComponent<Image> ();
			}
			if(null != image){
				this.image.enabled=false;
			}
			this.spriteName = spriteName;
			this.layer = layer;
		}

		/// <summary>
		/// Any pending loader is destroyed first, so only the latest request can reach
		/// OnLoadComplete; an empty path stops here without loading anything.
		/// </summary>
		public void Init()
		{
			if (loader != null) {
				loader.Destroy ();
				loader = null;
			}
			if (path.Equals (string.Empty)) {
				return;
			}
			loader = new SpriteLoader (path, resourceName,true);
			loader.Bind (LoadEvent.LOAD_COMPLETE, new EventObjectHandler (this.OnLoadComplete));
			loader.Load ();
		}

		public void SetColor(Color color)
		{
			this.color = color;
			if (this.image != null) {
				this.image.color = color;
			}
		}

		public void SetMaterial(Material mat)
		{
			if (this.image != null) {
				this.image.material = mat;
			}
		}

		/// <summary>
		/// When path, resourceName and spriteName all match the current ones, nothing reloads and
		/// completeAction runs at once.
		/// </summary>
		public void SetImage (string path, string resourceName, string spriteName = "", int layer = LayerConst.UI)
		{
			if (this.path == path && this.resourceName == resourceName && this.spriteName == spriteName) {
				if (completeAction != null) {
					completeAction ();
				}
				return;
			}
			this.path = path;
			this.resourceName = resourceName;
			this.spriteName = spriteName;
			this.layer = layer;
			if (this.image != null) {
				// The image is made fully transparent while the new sprite loads; OnLoadComplete
				// restores the color kept by SetColor.
				this.image.color = new Color (1, 1, 1, 0); 
			}

			Init ();
		}

		private void OnLoadComplete(BaseEvent evt)
		{
			// With no target transform, a new GameObject named after resourceName is made on the
			// stored layer and parented to parent without keeping world position.
			if (this.transform == null) {
				this.transform = new GameObject().transform;
				this.transform.name = resourceName;
				this.transform.gameObject.layer = layer;
				transform.SetParent (parent,false);
				this.image = transform.gameObject.AddComponent<Image> ();
				this.transform = this.image.transform;
			} else if (this.image == null) {
				this.image = transform.gameObject.GetComponent<Image> ();
			}

			// An empty spriteName takes the first sprite in the sheet; otherwise the first sprite
			// with that name is used, and if none matches, the Image keeps its previous sprite.
			if (spriteName.Equals(string.Empty)) {
				this.image.sprite = this.loader.resource [0];
			} else {
				for (int i = 0; i < this.loader.resource.Length; i++) {
					if (this.loader.resource [i].name.Equals (spriteName)) {
						this.image.sprite = this.loader.resource [i];
						break;
					}
				}
			}                        
			this.image.color = color;
			this.image.enabled=true; 

			this.image.SetNativeSize ();
			this.loader.Destroy ();
			this.loader = null;
			if (completeAction != null) {
				completeAction ();
			}
		}
	}
}
