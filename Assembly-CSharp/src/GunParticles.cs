/*
 * Plays child particle systems when switched on, ignoring requests that repeat the last state.
 */
using UnityEngine;


	public class GunParticles : MonoBehaviour
	{
		private bool cState;


		private Component[] emitters;
		
		// Use this for initialization
		void Start () {
			// Starting true lets the following ChangeState(false) pass its equality check and
			// record the off state.
			cState = true;
			emitters = GetComponentsInChildren<ParticleSystem>();
			
			ChangeState( false );
		}
		
		
		
		public void ChangeState( bool p_newState ){
			if( cState == p_newState ){
				return;
			}
			
			cState = p_newState;
			
			if( emitters != null ){
				foreach(ParticleSystem r in emitters){ 
					if( p_newState == true ){
						r.Play();
					}
				}
			}
		}
	}
