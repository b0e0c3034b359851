/*
 * Turns avatar equipment into a single Spine atlas by rendering it through a camera. Requests wait
 * in a capped queue, and LateUpdate starts one Synthesize coroutine at a time. Synthesize loads up
 * to four atlas assets (body, head, face, hair) one after another through LoadAtlasAsset, which
 * returns its result in currentAtlasAsset. It then stacks their materials on four quads, renders
 * them into one RenderTexture, and builds a page with cloned, offset regions. The finished atlas
 * goes to the request's callback, and clearing currentCoroutine lets the next request start.
 */
#define _DEBUGLOGFATAL
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerTextureSynthesizer : MonoBehaviour
{
	// Singleton.
	public static PlayerTextureSynthesizer instance;

	/// <summary>
	/// True only when an instance exists and that component is both active and enabled.
	/// </summary>
	public static bool isActive
	{
		get
		{
			return instance != null && instance.isActiveAndEnabled;
		}
	}
	
	// スロット毎の画像情報を置き換えるオブジェクトに使われている邪魔なマテリアル.
	public Material prototypeMaterial;

	// スロット毎の画像情報を置き換えるオブジェクト.
	public GameObject head;
	public GameObject body;
	public GameObject face;
	public GameObject hair;

	// カメラ.
	public Camera captureCamera;

	// オブジェクトの後始末に使うのでキャッシュ.
	AtlasAsset currentAtlasAsset;

	/// <summary>
	/// Non-null while a Synthesize run is in progress; LateUpdate starts another run only when this
	/// is null, and CurrentCroutineCancel clears it.
	/// </summary>
	Coroutine currentCoroutine;

	// Spine.Atlasを撮影する為のリクエストキュー.
	Queue<Request> queue = new Queue<Request>();

	/// <summary>
	/// 指定したAvatarInfoのテクスチャを、指定したサイズのTextureに変換する.
	/// </summary>
	public Request RequestAtlas(AvatarInfo avatarInfo, OnComplete onComplete)
	{
		Request request = new Request( avatarInfo, onComplete );
		
		// With 60 requests already waiting, a new one is not queued and its callback is called at
		// once with null.
		const int nMaxQueue = 60;

		if( queue.Count < nMaxQueue )
		{
			queue.Enqueue( request );
		}
		else
		{
			Debug.LogErrorFormat( "PlayerTextureSynthesizer : RequestAtlas  はキュー溢れました :  {0} > {1} ", queue.Count, nMaxQueue );

			//溢れてるのでコールバック潰しとくだけ.
			onComplete(null);
		}
		// The request is returned even when it was not queued, so the caller can Cancel it; a
		// cancelled request is skipped by LateUpdate or stopped at Synthesize's next null check.
		return request;
	}

	// 自身がSingletonであることを設定.
	void Awake()
	{
		instance = this;
	}
	
	// キューを必ず0にしてからスタート.
	void Start()
	{
		// Any request queued before Start runs is dropped here without its callback being called.
		queue.Clear();
	}

	// 新たにインスタンスが生成された場合は、nullにして本クラスが居ないと言うことを明らかに.
	void OnDestroy()
	{
		// Only the current instance clears the static, so destroying an older object does not
		// unset a newer one.
		if( instance == this )
			instance = null;
	}

	// Atlas画像を非同期で読み込む.
	IEnumerator LoadAtlasAsset(string aCategory, string aPath)
	{
		// Reset first so a failed load leaves null instead of the previous slot's asset, since
		// callers read this field right after yielding.
		currentAtlasAsset = null;

		bool done = false;

		// The callback may arrive on a later frame, so the loop below yields one frame at a time
		// until it sets done.
		SingletonMonoBehaviour<ResourceManager>.instance.getResourceAsync<AtlasAsset>(
			aCategory,
			aPath,
			(AtlasAsset res) => {
				if (res != null) {
					currentAtlasAsset = res as AtlasAsset;
				}
				done = true;
			}
		);

		while (!done)
		{
			yield return null;
		}

		if( currentAtlasAsset == null )
		{
			Debug.LogError("load atlas failed. : "+aCategory+" "+aPath);
		}
	}
	
	// AvatarInfoで指定された装備で、テクスチャを作成.
	// ※ここには、前処理や終了時の処理なんかは含まれます.
	IEnumerator Synthesize(Request request)
	{
		// This one name is used for both the new material and the atlas page.
		string name = request.avatarInfo.ToMaterialName();

		// 1024x1024で撮影するので、この場合高さ0で幅使い切り.
		var material = new Material( prototypeMaterial );
		
		material.name = name;
		
		// The material is owned by the page built here through rendererObject, and it is destroyed
		// on the cancel paths.
		material.hideFlags = HideFlags.HideAndDontSave;

		var pages = new List<Spine.AtlasPage>();
		var page = new Spine.AtlasPage();
		
		page.name = name;
		page.format = Spine.Format.RGBA8888;
		page.magFilter = Spine.TextureFilter.Linear;
		page.minFilter = Spine.TextureFilter.Linear;
		page.uWrap = Spine.TextureWrap.ClampToEdge;
		page.vWrap = Spine.TextureWrap.ClampToEdge;
		// The width is fixed at 1024, and the height starts at zero. Each loaded texture's height
		// is added to it, and the total is then rounded up to a power of two.
		page.width = 1024;
		page.height = 0;
		page.rendererObject = material;
		
		pages.Add(page);
		
		var currentAtlas = new Spine.Atlas(pages, new List<Spine.AtlasRegion>());

		AtlasAsset bodyAtlasAsset = null;
		AtlasAsset headAtlasAsset = null;
		AtlasAsset faceAtlasAsset = null;
		AtlasAsset hairAtlasAsset = null;

		if( string.IsNullOrEmpty( request.avatarInfo._EquipBody ) == false )
		{
			// Waiting on the nested coroutine makes sure currentAtlasAsset holds this slot's
			// result before it is copied.
			yield return StartCoroutine( LoadAtlasAsset( PlayerSkeletonAtlasChanger.GetCaterogy(AtlasType.equip_body), PlayerSkeletonAtlasChanger.MakeResourcePath(AtlasType.equip_body, request.avatarInfo._EquipBody, request.avatarInfo._IsMan ) ) );
			bodyAtlasAsset = currentAtlasAsset;
		}

		// Request.Cancel nulls avatarInfo, so after each load this check ends the run without a
		// callback and frees the gate for the next request.
		if( request.avatarInfo == null )
		{
Debug.Log("--Synthesize--"+request.avatarInfo);
			CurrentCroutineCancel();
			GameObject.Destroy( material );
			yield break;
		}

		// An empty head ID is skipped, and so is the value "20000000".
		if( string.IsNullOrEmpty( request.avatarInfo._EquipHead ) == false && request.avatarInfo._EquipHead != "20000000" )
		{
			yield return StartCoroutine( LoadAtlasAsset( PlayerSkeletonAtlasChanger.GetCaterogy(AtlasType.equip_head), PlayerSkeletonAtlasChanger.MakeResourcePath(AtlasType.equip_head, request.avatarInfo._EquipHead, request.avatarInfo._IsMan ) ) );
			headAtlasAsset = currentAtlasAsset;
		}

		if( request.avatarInfo == null )
		{
Debug.Log("--Synthesize--"+request.avatarInfo);
			CurrentCroutineCancel();
			GameObject.Destroy( material );
			yield break;
		}

		if( string.IsNullOrEmpty( request.avatarInfo._Face ) == false )
		{
			yield return StartCoroutine( LoadAtlasAsset( PlayerSkeletonAtlasChanger.GetCaterogy(AtlasType.face), PlayerSkeletonAtlasChanger.MakeResourcePath(AtlasType.face, request.avatarInfo._Face, request.avatarInfo._IsMan ) ) );
			faceAtlasAsset = currentAtlasAsset;
		}

		if( request.avatarInfo == null )
		{
Debug.Log("--Synthesize--"+request.avatarInfo);
			CurrentCroutineCancel();
			GameObject.Destroy( material );
			yield break;
		}
		


		if( string.IsNullOrEmpty( request.avatarInfo._Hair ) == false )
		{
			yield return StartCoroutine( LoadAtlasAsset( PlayerSkeletonAtlasChanger.GetCaterogy(AtlasType.hair), PlayerSkeletonAtlasChanger.MakeResourcePath(AtlasType.hair, request.avatarInfo._Hair, request.avatarInfo._IsMan ) ) );
			hairAtlasAsset = currentAtlasAsset;
		}

		if( request.avatarInfo == null )
		{
Debug.Log("--Synthesize--"+request.avatarInfo);
			CurrentCroutineCancel();
			GameObject.Destroy( material );
			yield break;
		}
		
		



		int bodyHeight = 0;
		
		if( bodyAtlasAsset != null )
		{
			var meshRenderer = body.GetComponent<MeshRenderer>();

			// Only the first material is used. If it is null, the slot is dropped, so it adds no
			// height and no regions.
			Material mat = bodyAtlasAsset.materials[0];
			if( mat == null )
			{
				Debug.LogError( "mat is null. : bodyAtlasAsset : " + bodyAtlasAsset );
				bodyAtlasAsset = null;
				body.SetActive(false);
			}
			else
			{
				meshRenderer.material = mat;
				// The slot's band height in the page equals its main texture's pixel height.
				bodyHeight = mat.mainTexture.height;

				page.height += bodyHeight;
				body.SetActive(true);
			}
		}
		else
		{
			body.SetActive(false);
		}

		int headHeight = 0;

		if( headAtlasAsset != null )
		{
			var meshRenderer = head.GetComponent<MeshRenderer>();
			Material mat = headAtlasAsset.materials[0];
			if( mat == null )
			{
				Debug.LogError( "mat is null. : headAtlasAsset : " + headAtlasAsset );
				headAtlasAsset = null;
				head.SetActive(false);
			}
			else
			{
				meshRenderer.material = mat;
				headHeight = mat.mainTexture.height;

				page.height += headHeight;
				head.SetActive(true);
			}
		}
		else
		{
			head.SetActive(false);
		}

		int faceHeight = 0;

		if( faceAtlasAsset != null )
		{
			var meshRenderer = face.GetComponent<MeshRenderer>();
			Material mat = faceAtlasAsset.materials[0];
			if( mat == null )
			{
				Debug.LogError( "mat is null. : faceAtlasAsset : " + faceAtlasAsset );
				faceAtlasAsset = null;
				face.SetActive(false);
			}
			else
			{
				meshRenderer.material = mat;
				faceHeight = mat.mainTexture.height;

				page.height += faceHeight;
				face.SetActive(true);
			}
		}
		else
		{
			face.SetActive(false);
		}

		int hairHeight = 0;

		if( hairAtlasAsset != null )
		{
			var meshRenderer = hair.GetComponent<MeshRenderer>();
			Material mat = hairAtlasAsset.materials[0];
			if( mat == null )
			{
				Debug.LogError( "mat is null. : hairAtlasAsset : " + hairAtlasAsset );
				hairAtlasAsset = null;
				hair.SetActive(false);
			}
			else
			{
				meshRenderer.material = mat;
				hairHeight = mat.mainTexture.height;
				
				page.height += hairHeight;
				hair.SetActive(true);
			}
		}
		else
		{
			hair.SetActive(false);
		}

		// For example, textures 512, 256, 256 and 512 tall add up to 1536, which is rounded up to
		// 2048.
		if( Mathf.IsPowerOfTwo( page.height ) == false )
		{
			page.height = Mathf.NextPowerOfTwo(page.height);
		}

		// The pixel row, counted from the top, where the next slot's band begins; bands are
		// stacked in order body, head, face, hair.
		int offset = 0;
		
		if( bodyAtlasAsset != null )
		{
			var atlas = bodyAtlasAsset.GetAtlas();
			
			foreach (var srcAtlasRegion in atlas.GetRegions())
			{
				// Cloning leaves the source asset's regions untouched while the copies are moved
				// onto the shared page.
				var atlasRegion = srcAtlasRegion.Clone();
				
				atlasRegion.page = page;
				atlasRegion.y += offset;
				// UV v counts from the bottom. With a page 2048 tall and a body band 1024 tall, a
				// head region at y 0 moves to y 1024, giving v = 1 - 1024/2048 = 0.5.
				atlasRegion.v = 1.0f - ((float)atlasRegion.y/page.height);
				
				// A rotated region lies on its side in the texture, so its vertical extent is its
				// width.
				if( atlasRegion.rotate == true )
				{
					atlasRegion.v2 = 1.0f - ((float)(atlasRegion.y + atlasRegion.width)/page.height);
				}
				else
				{
					atlasRegion.v2 = 1.0f - ((float)(atlasRegion.y + atlasRegion.height)/page.height);
				}
				
				currentAtlas.AddRegion( atlasRegion );
			}

			float h = (float)bodyHeight/page.height;

			body.transform.localScale = new Vector3( 1.0f, h, 1.0f );
			// The quad is scaled to its share of the page height and placed so its top edge sits
			// at offset, in local units where the page runs from +0.5 at the top to -0.5 at the
			// bottom. A 1024 band in a 2048 page gets h 0.5 and y 0.25, covering 0.5 down to 0.
			body.transform.localPosition = new Vector3( 0.0f, (0.5f - (float)offset/page.height) - h / 2.0f, 0.0f );
			
			// Moving offset down by this band keeps the region offsets and quad positions in step
			// for the next slot.
			offset += bodyHeight;
		}

		if( headAtlasAsset != null )
		{
			var atlas = headAtlasAsset.GetAtlas();
			
			foreach (var srcAtlasRegion in atlas.GetRegions())
			{
				var atlasRegion = srcAtlasRegion.Clone();
				
				atlasRegion.page = page;
				atlasRegion.y += offset;
				atlasRegion.v = 1.0f - ((float)atlasRegion.y/page.height);
				
				if( atlasRegion.rotate == true )
				{
					atlasRegion.v2 = 1.0f - ((float)(atlasRegion.y + atlasRegion.width)/page.height);
				}
				else
				{
					atlasRegion.v2 = 1.0f - ((float)(atlasRegion.y + atlasRegion.height)/page.height);
				}
				
				currentAtlas.AddRegion( atlasRegion );
			}


			// Same placement as the body band, starting at the row the body left in offset (0 when
			// there is no body).
			float h = (float)headHeight/page.height;
			
			head.transform.localScale = new Vector3( 1.0f, h, 1.0f );
			head.transform.localPosition = new Vector3( 0.0f, (0.5f - (float)offset/page.height) - h / 2.0f, 0.0f );

			offset += headHeight;
		}

		if( faceAtlasAsset != null )
		{
			var atlas = faceAtlasAsset.GetAtlas();
			
			foreach (var srcAtlasRegion in atlas.GetRegions())
			{
				var atlasRegion = srcAtlasRegion.Clone();
				
				atlasRegion.page = page;
				atlasRegion.y += offset;
				atlasRegion.v = 1.0f - ((float)atlasRegion.y/page.height);
				
				if( atlasRegion.rotate == true )
				{
					atlasRegion.v2 = 1.0f - ((float)(atlasRegion.y + atlasRegion.width)/page.height);
				}
				else
				{
					atlasRegion.v2 = 1.0f - ((float)(atlasRegion.y + atlasRegion.height)/page.height);
				}
				
				currentAtlas.AddRegion( atlasRegion );
			}

			float h = (float)faceHeight/page.height;
			
			face.transform.localScale = new Vector3( 1.0f, h, 1.0f );
			face.transform.localPosition = new Vector3( 0.0f, (0.5f - (float)offset/page.height) - h / 2.0f, 0.0f );

			offset += faceHeight;
		}

		if( hairAtlasAsset != null )
		{
			var atlas = hairAtlasAsset.GetAtlas();
			
			foreach (var srcAtlasRegion in atlas.GetRegions())
			{
				var atlasRegion = srcAtlasRegion.Clone();
				
				atlasRegion.page = page;
				atlasRegion.y += offset;
				atlasRegion.v = 1.0f - ((float)atlasRegion.y/page.height);
				
				if( atlasRegion.rotate == true )
				{
					atlasRegion.v2 = 1.0f - ((float)(atlasRegion.y + atlasRegion.width)/page.height);
				}
				else
				{
					atlasRegion.v2 = 1.0f - ((float)(atlasRegion.y + atlasRegion.height)/page.height);
				}
				
				currentAtlas.AddRegion( atlasRegion );
			}

			float h = (float)hairHeight/page.height;
			
			hair.transform.localScale = new Vector3( 1.0f, h, 1.0f );
			hair.transform.localPosition = new Vector3( 0.0f, (0.5f - (float)offset/page.height) - h / 2.0f, 0.0f );

			offset += hairHeight;
		}

		// The size matches the page, with no depth buffer and ARGB4444 colour.
		var rt = new RenderTexture(page.width, page.height, 0, RenderTextureFormat.ARGB4444);

		//テクスチャは正方になってるみたいなので.
		captureCamera.aspect = 1.0f;
		captureCamera.targetTexture = rt;
		// Render draws the active quads into rt at once, during this call, so the capture is
		// finished before the quads are reset below.
		captureCamera.Render();

		// The page's material now shows the captured image, which lines up with the shifted region
		// UVs.
		material.mainTexture = rt;
		
		// Detaching means later camera renders no longer write into this texture.
		captureCamera.targetTexture = null;
		
		if( request.onComplete != null )
		{
			// The callback receives the atlas, its page material and the RenderTexture behind it.
			request.onComplete(currentAtlas);
		}
		
		//次のループで破壊されるので、マテリアルを外す.
		body.GetComponent<MeshRenderer>().material = null;
		head.GetComponent<MeshRenderer>().material = null;
		face.GetComponent<MeshRenderer>().material = null;
		hair.GetComponent<MeshRenderer>().material = null;

		// All four quads are hidden until a later request turns the needed ones back on.
		body.SetActive(false);
		head.SetActive(false);
		face.SetActive(false);
		hair.SetActive(false);

		// Clearing the gate here lets LateUpdate start the next queued request on a later frame.
		CurrentCroutineCancel();
		currentAtlas = null;
	}

	/// <summary>
	/// Clears only the gate and the shared load result; it does not stop a running coroutine.
	/// </summary>
	protected void CurrentCroutineCancel()
	{
		currentCoroutine = null;
		currentAtlasAsset = null;
	}

	// 一度に処理するのは1つだけ.
	void LateUpdate()
	{
		// At most one request is dequeued per frame. A cancelled request (null avatarInfo) is
		// dropped without a callback, and the next one waits for a later frame.
		if( queue.Count > 0 )
		{
			if( currentCoroutine == null )
			{
				var request = queue.Dequeue();
				
				if( request.avatarInfo != null )
				{
					currentCoroutine = StartCoroutine( Synthesize( request ) );
				}
			}
		}
	}
	
	// 合成の為のリクエスト.
	public class Request
	{
		//　合成に使うデータ.
		public AvatarInfo avatarInfo;

		// 合成結果を受ける為のコールバック.
		public OnComplete onComplete;
		
		public Request( AvatarInfo avatarInfo, OnComplete onComplete )
		{
			this.avatarInfo = avatarInfo;
			this.onComplete = onComplete;
		}

		/// <summary>
		/// Nulling avatarInfo is what LateUpdate and Synthesize check for; because onComplete is
		/// nulled too, it is not called.
		/// </summary>
		public void Cancel()
		{
			this.avatarInfo = null;
			this.onComplete = null;
		}
	}
	
	/// <summary>
	/// Receives null when the queue is full, otherwise the newly built atlas.
	/// </summary>
	public delegate void OnComplete(Spine.Atlas atlas);
}
