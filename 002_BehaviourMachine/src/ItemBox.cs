/*
 * A pooled item box that hops out with a random speed and angle, bounces and settles, showing
 * either the normal or the rare sprite. OnEnable resets the launch through OnPoolCreate, and Show
 * picks the sprite and start height and plays a sound. Update waits out delayJump, then moves the
 * object sideways and lifts only ui_root to the simulated height. OnDisable restores the speed and
 * full opacity for the next use.
 */
using UnityEngine;

public class ItemBox : MonoBehaviour, IPooledObject
{
    /// <summary>
    /// This is a separate type from ItemBoxFx.BoxType, although both use the same names and values.
    /// </summary>
    public enum BoxType
    {
        normal = 0,
        rare,
    }
   
    public GameObject ui_root;
    public GameObject ui_normal;
    public GameObject ui_rare;
    private SpriteRenderer renderer_normal;
    private SpriteRenderer renderer_rare;
    
    private Transform ui_transform;
    /// <summary>
    /// Ground level for the bounce. It is not assigned in this class, so it stays 0.
    /// </summary>
    private float ui_pos_min_y;
    private Vector3 origin;

    public  BoxType type;
    private float defSpeed;

    public float speed = 25f;
    private float angle = 75f;
    private float gravity = 40f;
    
    private Vector2 vec = Vector2.zero;
    
    private float x;
    private float y;

    public float delayJump;
    public float delayToDestroy = 2;

    public void Awake()
    {
        defSpeed = speed;
        renderer_normal = ui_normal.GetComponent<SpriteRenderer>();
        renderer_rare = ui_rare.GetComponent<SpriteRenderer>();
    }

    void OnEnable()
    {
        OnPoolCreate();
    }

    public void OnDisable()
    {
        speed = defSpeed;

        //透明度戻す
        var color = renderer_normal.color;
        // The normal renderer's color, with alpha set to 1, is written to both renderers, so the
        // rare sprite also takes the normal sprite's RGB.
        color.a = 1f;
        renderer_normal.color = color;
        renderer_rare.color = color;
    }

    public void Show(BoxType type, float height)
    {
        this.type = type;

        y = height;
        
        if (type == BoxType.rare) 
        {
            ui_normal.SetActive(false);
            ui_rare.SetActive(true);
        } 
        else 
        {
            ui_normal.SetActive(true);
            ui_rare.SetActive(false);
        }

        SoundManager.instance.PlaySE(2, 17, notPlaySoundTime : 0.05f);
    }

    public float Height {
        set {
            y = value;
        }
    }

    void Start()
    {
        ui_transform = ui_root.transform;
    }
    
    void Update()
    {
        if(delayJump > 0f)
        {
            delayJump -= Time.deltaTime;
            return;
        }

        // Runs every frame once delayJump is over, restoring full scale.
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        if (speed > 0.05f) 
        {
            x += vec.x * Time.deltaTime;
            y += vec.y * Time.deltaTime;

            vec.y -= gravity * Time.deltaTime;
            
            transform.AddPositionX(vec.x*Time.deltaTime);
            ui_transform.SetLocalPositionY(y > ui_pos_min_y ? y : ui_pos_min_y);
            
            // Each ground contact keeps 80% of the speed. From 10 it takes 24 contacts to fall to
            // about 0.047, below 0.05.
            if (y < ui_pos_min_y) {
                speed *= 0.8f;
                vec = Vector2.zero;
                vec.x += speed * Mathf.Cos(0.017444445f*angle);
                vec.y += speed * Mathf.Sin(0.017444445f*angle);
            }
        } 
        else 
        {
            // Unlike DropItemFx, Update keeps checking after the box has settled and fires no end
            // callback.
            if(ui_transform.localPosition.y != ui_pos_min_y)
            {
                ui_transform.SetLocalPositionY(ui_pos_min_y);
            }
        }
    }

    void OnPoolCreate()
    {
        speed = Random.Range(10f,12f);
        angle = Random.Range(60f,120f);
        x = 0f;
        y = 0f;
        
        // OnEnable runs before Start, so the transform is also cached here before it is first
        // used.
        if(ui_transform == null)
            ui_transform = ui_root.transform;
        ui_transform.localPosition = Vector3.zero;
        
        vec = Vector2.zero;
        vec.x = speed * Mathf.Cos(0.017444445f*angle);
        vec.y = speed * Mathf.Sin(0.017444445f*angle);
    }

    public void OnInstantiate(GameObjectPool pool)
    {
    }
}
