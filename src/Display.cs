/// <summary>
/// Each frame moves this object to the main camera's viewport coordinates of the point one unit
/// above target, which must be set.
/// </summary>
[System.Serializable]
public class Display : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject target;

    private UnityEngine.Vector3 position = new UnityEngine.Vector3();

    public virtual void Update() {
        this.transform.position = UnityEngine.Camera.main.WorldToViewportPoint(target.transform.position + UnityEngine.Vector3.up);
    }
    public virtual void Main() { }
}
