/// <summary>
/// Flies a projectile in steps toward a point near its target and deals damage when it arrives
/// close enough or touches the target. A spawner calls addTarget once to set the target, damage,
/// tag and attacker type; that call fixes the aim point and configures the child Damage_Explosion,
/// which Awake found and disabled. Arrival in FixedUpdate and OnTriggerEnter use the same tag
/// switch to pick the health script, release the explosion if exploseOnTarget is set, then destroy
/// the arrow.
/// </summary>
[System.Serializable]
public class ArrowScript : UnityEngine.MonoBehaviour {
/* SET IN INSPECTOR */
    public int attackerType = 1;


    public UnityEngine.GameObject target;
    public bool exploseOnTarget;
    public int arrowDMG;
    public float step = 1;
    public string tagTarget;
    private UnityEngine.Vector3 vtTg;
    private UnityEngine.Vector3 startTg;
    private UnityEngine.GameObject explosionCheckingObj;
    private Damage_Explosion damage_Explosion;
    
    public virtual void Awake() {
        // Requires a child named Explosion; it is disabled at once so its trigger cannot deal
        // splash damage while the arrow is still flying.
        explosionCheckingObj = this.transform.FindChild("Explosion").gameObject;
        
        damage_Explosion = explosionCheckingObj.GetComponent<Damage_Explosion>();
        
        explosionCheckingObj.SetActive(false);
    }

    // Use this for initialization
    public virtual void Start() {
        
    }

    /// <summary>
    /// Must run before the next FixedUpdate, since a null target makes FixedUpdate destroy the
    /// arrow. The aim point is the target's position at this moment, so later movement of the
    /// target is not followed.
    /// </summary>
    public virtual void addTarget(UnityEngine.GameObject tg, int arrDMG, string tagTg, int atkType) {
        this.attackerType = atkType;
        this.target = tg;
        this.arrowDMG = arrDMG;
        this.tagTarget = tagTg;
        this.vtTg = target.transform.position;
        this.startTg = this.transform.position;

        // The explosion gets the same damage and attacker type and remembers the main target, so
        // its splash skips the one hit directly.
        this.damage_Explosion.damage = arrDMG;
        this.damage_Explosion.mainTarget = tg;
        this.damage_Explosion.attackerType = atkType;

        // Player-side tags make the splash hurt player objects and enemy-side tags hurt enemies;
        // any other tag leaves explosiveTarget at its default.
        if(tagTarget == "Player" || tagTarget == "UnitPlayer" || tagTarget == "CastlePlayer") {
            damage_Explosion.explosiveTarget = TargetType.Allies;

            if(tagTarget == "CastlePlayer") {
                // Player castles are aimed one unit higher; enemy towers, castles, fortresses and
                // key traps about 0.67 units higher (up / 1.5).
                vtTg = vtTg + UnityEngine.Vector3.up;
            }
        }
        else if(tagTarget == "Enemy" || tagTarget == "FortressEnemy" || tagTarget == "CastleEnemy" || tagTarget == "KeyTrapEnemy") {
            damage_Explosion.explosiveTarget = TargetType.Enemies;

            if(tagTarget == "Enemy") {
                if((tg.GetComponent(typeof(EnemyScript)) as EnemyScript).isTower) {
                    vtTg = vtTg + UnityEngine.Vector3.up / 1.5f;
                }
            }
            else if(tagTarget == "CastleEnemy" || tagTarget == "FortressEnemy") {
                vtTg = vtTg + UnityEngine.Vector3.up / 1.5f;
            }
            else if(tagTarget == "KeyTrapEnemy") {
                vtTg = vtTg + UnityEngine.Vector3.up / 1.5f;
            }
        }
    }

    public virtual void FixedUpdate() {
        // While paused the arrow freezes in place; leaving play state removes it at once.
        if(GameControl.isPaused) return;
        if(GameControl.state != GameControl.PLAYSTATE) {
            Destroy(this.gameObject);
            return;
	    }
        if(target != null) {
            // MoveTowards moves at most step units and lands exactly on vtTg once step or less
            // remains, which lets the equality check succeed; with step 1 and 2.5 units left,
            // arrival takes three steps.
            this.transform.position = UnityEngine.Vector3.MoveTowards(this.transform.position, vtTg, step);
            this.transform.LookAt(vtTg);
            if(this.transform.position == vtTg) {
                UnityEngine.Vector3 newDirection = target.transform.position - this.startTg;
                float mag1 = newDirection.magnitude;
                UnityEngine.Vector3 direction1 = newDirection / mag1;
                UnityEngine.Vector3 newDirection2 = vtTg - this.startTg;
                float mag2 = newDirection2.magnitude;
                UnityEngine.Vector3 direction2 = newDirection2 / mag2;

                // On arrival it is a hit if the target is now within 1 unit, or if the unit
                // vectors from the launch point to the target's current position and to the aim
                // point have exactly equal z parts; otherwise the arrow is removed with no damage.
                if(UnityEngine.Vector3.Distance(this.transform.position, target.transform.position) < 1 ||
                   direction1.z == direction2.z) {
                    // Player takes only the damage; the other health scripts also receive
                    // attackerType. FortressEnemy shares EnemyScript with Enemy.
                    if(tagTarget == "Player") {
                        (target.GetComponent(typeof(PlayerScript)) as PlayerScript).UpdateHealth(-arrowDMG);
                    }
                    else if(tagTarget == "UnitPlayer") {
                        (target.GetComponent(typeof(UnitScript)) as UnitScript).UpdateHealth(-arrowDMG, attackerType);
                    }
                    else if(tagTarget == "Enemy" || tagTarget == "FortressEnemy") {
                        (target.GetComponent(typeof(EnemyScript)) as EnemyScript).UpdateHealth(-arrowDMG, attackerType);
                    }
                    else if(tagTarget == "CastlePlayer") {
                        // attacker type : for upgrade defend castle
                        (target.GetComponent(typeof(PlayerTowerScript)) as PlayerTowerScript).UpdateHealth(-arrowDMG, attackerType);
                    }
                    else if(tagTarget == "CastleEnemy") {
                        // attacker type : for upgrade attack castle
                        (target.GetComponent(typeof(EnemyTowerScript)) as EnemyTowerScript).UpdateHealth(-arrowDMG, attackerType);
                    }
                    else if(tagTarget == "KeyTrapEnemy") {
                        // attacker type : for upgrade attack ore
                        (target.GetComponent(typeof(KeyTrapScript)) as KeyTrapScript).UpdateHealth(-arrowDMG, attackerType);
                    }

                    // ActivateExplosion unparents the explosion, so destroying the arrow right
                    // after does not take it along.
                    if(exploseOnTarget) {
                        damage_Explosion.ActivateExplosion();
                    }
                    
                    Destroy(this.gameObject);
                }
                else {
                    Destroy(this.gameObject);
                }
            }
        }
        else {
            Destroy(this.gameObject);
        }
	}
	
    public virtual void OnTriggerEnter(UnityEngine.Collider hitObject) {

        // Touching the target mid-flight ends the arrow early with the same damage and explosion
        // as arriving; any other collider is ignored.
        if(hitObject.collider.gameObject == target) {
            if(tagTarget == "Player") {
                (target.GetComponent(typeof(PlayerScript)) as PlayerScript).UpdateHealth(-arrowDMG);
            }
            else if(tagTarget == "UnitPlayer") {
                (target.GetComponent(typeof(UnitScript)) as UnitScript).UpdateHealth(-arrowDMG, attackerType);
            }
            else if(tagTarget == "Enemy" || tagTarget == "FortressEnemy") {
                (target.GetComponent(typeof(EnemyScript)) as EnemyScript).UpdateHealth(-arrowDMG, attackerType);
            }
            else if(tagTarget == "CastlePlayer") {
                // attacker type : for upgrade defend castle
                (target.GetComponent(typeof(PlayerTowerScript)) as PlayerTowerScript).UpdateHealth(-arrowDMG, attackerType);
            }
            else if(tagTarget == "CastleEnemy") {
                // attacker type : for upgrade attack castle
                (target.GetComponent(typeof(EnemyTowerScript)) as EnemyTowerScript).UpdateHealth(-arrowDMG, attackerType);
            }
            else if(tagTarget == "KeyTrapEnemy") {
                // attacker type : for upgrade attack ore
                (target.GetComponent(typeof(KeyTrapScript)) as KeyTrapScript).UpdateHealth(-arrowDMG, attackerType);
            }

            if(this.exploseOnTarget) {
                damage_Explosion.ActivateExplosion();
            }
            
            Destroy(this.gameObject);
        }
    }

    public virtual void Main() { }
}
