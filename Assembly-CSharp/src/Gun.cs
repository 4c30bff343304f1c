/*
 * Plays a gun's shot effects. Shoot(true) starts the casing particle systems, switches the muzzle
 * emitter on and schedules the shot sound after a delay that grows with distance from
 * Global.currentpos. remoteShot fires such a shot and sets fire, so Update calls Shoot(false) once
 * 0.1 s have passed, passing false to the muzzle emitter.
 */
using UnityEngine;
using System.Collections;

public class Gun : MonoBehaviour {

	[SerializeField]
	private GameObject laser;
	public GameObject Laser{
		get{
			return laser;
		}
	}

	
	Compass compass;

	public AudioSource GunShotShound;
	public string gunName;

	public Transform weaponTransformReference;
	public bool fire = false;

	private float lastShot = 0.0f;

	public GunParticles shootingEmitter;
	public ParticleSystem[] capsuleEmitter;

	/// <summary>
	/// Waits, plays the sound, then (outside SteamVR mode) reports the gun position to the compass
	/// found by name, looking it up again if the call throws.
	/// </summary>
	IEnumerator ShootDelay( float delay){
		
		yield return new WaitForSeconds(delay);

		GunShotShound.Play();

		if(!(Global.SteamVR)){
			try{
				if(compass == null){
					compass = GameObject.Find("[UI_Compass]").GetComponent<Compass>();
				}
				 
				compass.GunSound(this.transform.position);
			}
			catch(System.Exception e){
				Debug.Log("Error in gun, reset compass. "+e);
				compass = GameObject.Find("[UI_Compass]").GetComponent<Compass>();
				compass.GunSound(this.transform.position);
			}
		}
	}

	void Update(){
		// lastShot is set only by remoteShot, so this measures time since the last remote shot.
		if(fire && ((Time.time - lastShot) >= 0.1f)) {
			Shoot(false);
			fire = false;
		}
	}

	/// <summary>
	/// Stops every effect, skipping null entries.
	/// </summary>
	public void OnDisable(){
		if( shootingEmitter != null ){
			shootingEmitter.ChangeState(false);
		}

		if( capsuleEmitter != null ){
			for( int i = 0; i < capsuleEmitter.Length; i++ ){
				if( capsuleEmitter[i] != null ){
					capsuleEmitter[i].Stop();
				}
			}
		}
	}

	void OnEnable(){
	}

	public void remoteShot(){
		lastShot = Time.time;
		Shoot(true);

		fire = true;
	}

	public void Shoot( bool trigger ){
		if( capsuleEmitter != null ){
			if( trigger ){
				for( int i = 0; i < capsuleEmitter.Length; i++ ){
					capsuleEmitter[i].Play();
				}
			}
		}

		if( shootingEmitter != null ){
			shootingEmitter.ChangeState(trigger);
		}

		if( trigger ) {
			float distance = Vector3.Distance(transform.position, Global.currentpos);
			// A gun 34.03 units away gets a 0.1 s delay.
			float soundDist = distance/340.3f;

			StartCoroutine(ShootDelay(soundDist));

		}
	}

	/// <summary>
	/// Sound only, without particle changes.
	/// </summary>
	public void ShootSelfSound(bool trigger) {
		if(trigger) {
			float distance = Vector3.Distance(transform.position, Global.currentpos);
			float soundDist = distance/340.3f;

			StartCoroutine(ShootDelay(soundDist));
		}
	}
	

}
