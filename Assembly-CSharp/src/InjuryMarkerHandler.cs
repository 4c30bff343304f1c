/*
 * Holds two parallel sets of six body-region markers, one for injuries and one for treatments. On
 * Start it scales each marker evenly from the inspector values and builds two lists in the same
 * region order. The two public methods then swap between the sets by index: only regions whose
 * current marker is active get their counterpart shown, so the set of marked regions carries over
 * from one view to the other. Setup must have run before either swap, because the swaps index both
 * lists in step.
 */
using System.Collections.Generic;
using UnityEngine;

public class InjuryMarkerHandler : MonoBehaviour {
    [Space( 10.0f )]
    public GameObject marker_head;
    public GameObject marker_torso, marker_armLeft, marker_armRight, marker_legLeft, marker_legRight;

    [Space( 10.0f )]
    public GameObject marker_treat_head;
    public GameObject marker_treat_torso, marker_treat_armLeft, marker_treat_armRight, marker_treat_legLeft, marker_treat_legRight;

    [Space( 10.0f )]
    [SerializeField] float head_scale;
    /// <summary>
    /// One value per region group; each is applied to all three axes, and the left and right limbs
    /// share theirs.
    /// </summary>
    [SerializeField] float torso_scale, arms_scale, legs_scale;

    [Space( 10.0f )]
    [SerializeField] float treat_head_scale;
    [SerializeField] float treat_torso_scale, treat_arms_scale, treat_legs_scale;

    [Space( 10.0f )]
    [SerializeField] float glow_head_scale;
    [SerializeField] float glow_torso_scale, glow_arms_scale, glow_legs_scale;

    [Space( 10.0f )]
    [SerializeField] List<GameObject> markers;
    [SerializeField] List<GameObject> treatments;

    void Start() {
        Setup();
    }

    void Setup() {
        //Set scales
        marker_head.transform.localScale = new Vector3( head_scale, head_scale, head_scale );

        marker_torso.transform.localScale = new Vector3( torso_scale, torso_scale, torso_scale );
        marker_armLeft.transform.localScale = new Vector3( arms_scale, arms_scale, arms_scale );
        marker_armRight.transform.localScale = new Vector3( arms_scale, arms_scale, arms_scale );
        marker_legLeft.transform.localScale = new Vector3( legs_scale, legs_scale, legs_scale );
        marker_legRight.transform.localScale = new Vector3( legs_scale, legs_scale, legs_scale );

        //Set scales 2
        marker_treat_head.transform.localScale = new Vector3( treat_head_scale, treat_head_scale, treat_head_scale );

        marker_treat_torso.transform.localScale = new Vector3( treat_torso_scale, treat_torso_scale, treat_torso_scale );
        marker_treat_armLeft.transform.localScale = new Vector3( treat_arms_scale, treat_arms_scale, treat_arms_scale );
        marker_treat_armRight.transform.localScale = new Vector3( treat_arms_scale, treat_arms_scale, treat_arms_scale );
        marker_treat_legLeft.transform.localScale = new Vector3( treat_legs_scale, treat_legs_scale, treat_legs_scale );
        marker_treat_legRight.transform.localScale = new Vector3( treat_legs_scale, treat_legs_scale, treat_legs_scale );

        //Setup List of markers
        markers = new List<GameObject>();
        markers.Add( marker_head );
        markers.Add( marker_torso );
        markers.Add( marker_armLeft );
        markers.Add( marker_armRight );
        markers.Add( marker_legLeft );
        markers.Add( marker_legRight );

        //Setup List of treatments
        treatments = new List<GameObject>();
        treatments.Add( marker_treat_head );
        treatments.Add( marker_treat_torso );
        treatments.Add( marker_treat_armLeft );
        treatments.Add( marker_treat_armRight );
        treatments.Add( marker_treat_legLeft );
        treatments.Add( marker_treat_legRight );
    }

    public void SetupTreatmentMarkers() {
        // Regions whose injury marker is hidden stay hidden in both sets, so only injured regions
        // show a treatment marker.
        for( int i = 0; i < markers.Count; i++ ) {
            if( markers[i].activeSelf ) {
                markers[i].SetActive( false );
                treatments[i].SetActive( true );
            }
        }
    }

    public void SetupMarkers() {
        // Reverse of SetupTreatmentMarkers, driven by which treatment markers are active.
        for( int i = 0; i < treatments.Count; i++ ) {
            if( treatments[i].activeSelf ) {
                treatments[i].SetActive( false );
                markers[i].SetActive( true );
            }
        }
    }
}
