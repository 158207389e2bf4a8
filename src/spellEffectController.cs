/*
 * Moves a spell projectile forward each frame. After LifeTime seconds it hits: it plays the
 * target's Hit animation, reports the spell's end when a server listener exists, spawns a timed
 * hit effect and destroys itself.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;

public class spellEffectController : MonoBehaviour {

BattlePlayerManager target;//цель
public float speed;//скорость полёта
public float LifeTime=1;//врем? жизни до нанесения урона
public float hitDestroyTime=2;//время до уничтожения потомка

    Transform me;
    Transform hitTarget;

    public GameObject hit;//потомок при столкновении
    public bool isDetach;//нужно ли отсоединить потомка
    public Transform[] detachGos;//список потомков

    void Awake()
    {
        me = transform;

        // Scheduled in Awake, so changing LifeTime after instantiation does not change when the
        // hit happens.
        Invoke("SendAttack", LifeTime);
    }

	/// <summary>
	/// Must be called before Start, because Start aims at target.spellTarget again.
	/// </summary>
	public void Init(BattlePlayerManager ta, Transform hta)
	{
        target = ta;
        hitTarget = hta;

        me.LookAt(target.spellTarget);
	}

	void Start () 
	{
        me.LookAt(target.spellTarget);
	}

	void Update () 
	{
        me.position += me.forward*speed * Time.deltaTime;
        
	}

	void SendAttack()
	{
		target.AnimEvent ("Hit");
        if (ServerListner.srv != null)
        {
            EventManager.ActivateSpellEnd();
        }

        if (hit != null)
        {
            GameObject go = (GameObject)Instantiate(hit, hitTarget.position, hitTarget.rotation);
            Destroy(go, hitDestroyTime);
        }

        // Listed children are unparented so they are not destroyed along with this object.
        if (isDetach && detachGos.Length > 0)
        {
            foreach (Transform go in detachGos)
            {
                if (go != null)
                {
                    go.parent = null;
                }
            }
        }

        Destroy(gameObject);
	}
}
