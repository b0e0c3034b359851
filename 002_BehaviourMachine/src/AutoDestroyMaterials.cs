/*
 * Frees a renderer's materials when its GameObject is destroyed. A root instance, on Start, puts a
 * non-root copy on every renderer and particle system object in its hierarchy, so each one cleans
 * up its own materials.
 */
using UnityEngine;

	public class AutoDestroyMaterials : MonoBehaviour
	{
		// ルートを判定するフラグ
		[System.NonSerialized]
		public bool IsRoot = true;
		void Start()
		{
			if (IsRoot)
			{
				AttachComponent(this.gameObject);
			}
		}

		void OnDestroy()
		{
			var r = GetComponent<Renderer>(); 
			if (r != null && r.materials != null)
			{
				foreach (var m in r.materials)
				{
					DestroyImmediate(m);
				}
			}

		}

		public static void AttachComponent(GameObject target, bool attachRoot = false)
		{
			if (attachRoot)
			{
				// With attachRoot, the target itself gets a non-root copy, which Start never
				// expands again.
				target.AddComponent<AutoDestroyMaterials>().IsRoot = false;
			}

			foreach (var r in target.GetComponentsInChildren<Renderer>())
			{
				r.gameObject.AddComponent<AutoDestroyMaterials>().IsRoot = false;
			}

			foreach (var p in target.GetComponentsInChildren<ParticleSystem>())
			{
				p.gameObject.AddComponent<AutoDestroyMaterials>().IsRoot = false;
			}
		}
	}
