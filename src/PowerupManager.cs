/*
 * Powerup hooks; freezing schedules Unfreeze ten seconds later through Invoke.
 */
using UnityEngine;

public class PowerupManager : MonoBehaviour {



	void FreezePowerup(){
		Invoke ("Unfreeze", 10f);

	}

	void Unfreeze(){

	}

	void EliminatePowerup(){

	}

	void SkipPowerup(){

	}

	public GameObject Journey;
}
