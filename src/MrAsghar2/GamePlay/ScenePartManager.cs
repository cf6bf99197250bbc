/*
 * Shows one scene part at a time and loads each part's background sprite from Resources
 * asynchronously, prefixing generalPath when hasGeneralPath is set. Awake shows part 0; NextPart
 * hides the current part, unloads the old sprite and shows the next one. When a load completes,
 * the sprite is applied and OnLoadCompleteEvent is invoked, which LevelController uses to rescan
 * the level.
 */
using UnityEngine;
using UnityEngine.Events;

namespace MrAsghar2.GamePlay
{
	public class ScenePartManager : MonoBehaviour
	{
		#region Initilize
		public bool hasGeneralPath = false;
		public string generalPath = string.Empty;
		[Space(8)]
		public ScenePart[] sceneParts;
		[Space(8)]
		public SpriteRenderer backgroundRenderer;
		#endregion
		
		#region Private members
		/// <summary>
		/// Starts as an empty delegate so OnLoadComplete can invoke it before any handler is
		/// assigned; callers replace it using =.
		/// </summary>
		public UnityAction OnLoadCompleteEvent = () => {};

		ResourceRequest loadRequest;
		int currentPartIndex = 0;
		#endregion
		
		#region Unity event functions
		/// <summary>
		/// Part 0 is shown only when it has a background address; without one, no load starts and
		/// OnLoadCompleteEvent is not raised.
		/// </summary>
		void Awake()
		{
			if(sceneParts.Length > 0 && !string.IsNullOrEmpty(sceneParts[0].backgroundAddress))
			{
				sceneParts[0].part.SetActive(true);
				
				if(!hasGeneralPath)
					loadRequest = Resources.LoadAsync<Sprite>(sceneParts[0].backgroundAddress);
				else
					loadRequest = Resources.LoadAsync<Sprite>(generalPath + sceneParts[0].backgroundAddress);

				loadRequest.completed += OnLoadComplete; 
			}
		}
		#endregion

		void OnLoadComplete(AsyncOperation asynch)
		{
			backgroundRenderer.sprite = loadRequest.asset as Sprite;

			OnLoadCompleteEvent();
		}

		/// <summary>
		/// Clearing the renderer first drops its reference to the old sprite, so UnloadUnusedAssets
		/// can free it.
		/// </summary>
		void Unload()
		{
			backgroundRenderer.sprite = null;
			Resources.UnloadUnusedAssets();
		}
		
		/// <summary>
		/// True while the index is below the last one; with 3 parts, indices 0 and 1 give true and
		/// index 2 gives false.
		/// </summary>
		public bool NextPartExists()
		{
			if(currentPartIndex < sceneParts.Length-1)
				return true;
			
			return false;
		}
		
		public void NextPart()
		{
			if(NextPartExists())
			{
				sceneParts[currentPartIndex].part.SetActive(false);
				currentPartIndex += 1;
				Unload();
				sceneParts[currentPartIndex].part.SetActive(true);
				
				if(!string.IsNullOrEmpty(sceneParts[currentPartIndex].backgroundAddress))
				{
					if(!hasGeneralPath)
						loadRequest = Resources.LoadAsync<Sprite>(sceneParts[currentPartIndex].backgroundAddress);
					else
						loadRequest = Resources.LoadAsync<Sprite>(generalPath + sceneParts[currentPartIndex].backgroundAddress);

					loadRequest.completed += OnLoadComplete; 
				}
				else
					Debug.LogError("Scene Part " + currentPartIndex.ToString() + "in not defined");
			}
		}
	}
}
