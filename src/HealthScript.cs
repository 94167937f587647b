using UnityEngine;

/// <summary>Health shared by everything an arrow or an explosion can hurt.</summary>
public class HealthScript : MonoBehaviour {
	public int health = 100;

	public virtual void UpdateHealth (int amount) {
		health += amount;
	}

	/// <summary>attackerType tells which upgrade the attacker has; it does not change the amount.</summary>
	public virtual void UpdateHealth (int amount, int attackerType) {
		UpdateHealth(amount);
	}
}
