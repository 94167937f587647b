/// <summary>
/// Splash-damage trigger that a projectile carries as a disabled child; ActivateExplosion detaches
/// and enables it, and it removes itself after 0.5 s. While alive, each collider it touches other
/// than mainTarget is damaged if its tag belongs to the side chosen by explosiveTarget.
/// </summary>
[System.Serializable]
public class Damage_Explosion : UnityEngine.MonoBehaviour {
    public int attackerType = 1;


    public TargetType explosiveTarget = TargetType.Allies;
    public UnityEngine.GameObject mainTarget;
    public int damage;
    // Use this for initialization
    public virtual void Start() {
        
    }
    
    
    // Update is called once per frame
    public virtual void Update() {
        
    }

    public virtual void ActivateExplosion() {
        this.gameObject.SetActive(true);
        // Detaching lets it outlive the projectile that is destroyed right after activation.
        this.gameObject.transform.parent = null;
        Destroy(this.gameObject, 0.5F);
    }

    public virtual void OnTriggerEnter(UnityEngine.Collider hitObject) {
	
	    // Leaving play state removes the explosion instead of dealing damage.
	    if(GameControl.state != GameControl.PLAYSTATE) {
            Destroy(this.gameObject);
            return;
	    }
        // mainTarget already took the direct hit, so it is skipped to avoid double damage.
        if(hitObject.collider.gameObject != mainTarget) {
            if(explosiveTarget == TargetType.Allies) {
                if(hitObject.collider.gameObject.tag == "Player") {
                    (hitObject.collider.gameObject.GetComponent(typeof(PlayerScript)) as PlayerScript).UpdateHealth(-damage);
                }
                else if(hitObject.collider.gameObject.tag == "UnitPlayer") {
                    (hitObject.collider.gameObject.GetComponent(typeof(UnitScript)) as UnitScript).UpdateHealth(-damage, attackerType);
                }
                else if(hitObject.collider.gameObject.tag == "CastlePlayer") {
                    // attacker type : for upgrade defend castle
                    (hitObject.collider.gameObject.GetComponent(typeof(PlayerTowerScript)) as PlayerTowerScript).UpdateHealth(-damage, attackerType);
                }
            }
            else {
                // The Enemies side covers Enemy, FortressEnemy and CastleEnemy only; other tags,
                // key traps included, take nothing.
                if(hitObject.collider.gameObject.tag == "Enemy" || hitObject.collider.gameObject.tag == "FortressEnemy") {
                    (hitObject.collider.gameObject.GetComponent(typeof(EnemyScript)) as EnemyScript).UpdateHealth(-damage, attackerType);
                }
                else if(hitObject.collider.gameObject.tag == "CastleEnemy") {
                    // attacker type : for upgrade attack castle
                    (hitObject.collider.gameObject.GetComponent(typeof(EnemyTowerScript)) as EnemyTowerScript).UpdateHealth(-damage, attackerType);
                }
            }
        }
    }

    public virtual void Main() { }
}
