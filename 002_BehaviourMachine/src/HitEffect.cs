/*
 * A pooled hit effect whose Animator, on the object or else a child, is re-enabled on each enable.
 * Remove stops the animator and raises a flag; Update then releases the object to the pool and
 * clears the flag.
 */
using UnityEngine;

public class HitEffect : MonoBehaviour, IPooledObject {
    private GameObjectPool _pool;

    Animator animator;

    bool finish = false;


    void Start() {

    }

    void OnEnable() {
        this.OnPoolCreate();
    }

    // Update is called once per frame
    void Update() {
        if (finish) {
            _pool.ReleaseInstance(gameObject, false, false);
            finish = false;
        }
    }

    public void Remove() {
        animator.enabled = false;
        finish = true;
    }

    void OnPoolCreate() {
        this.animator = this.gameObject.GetComponent<Animator>();
        if (this.animator == null) {
            this.animator = this.gameObject.GetComponentInChildren<Animator>();
        }
        this.animator.enabled = true;
    }

    public void OnInstantiate(GameObjectPool pool) {
        _pool = pool;
    }
}
