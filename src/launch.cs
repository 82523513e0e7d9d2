using UnityEngine;

public class launch : MonoBehaviour {
  // Use this for initialization
  void Start () {
    // Runs once when the component starts, so tracking begins once per instance.
    Partytrack.start(1, "sample");
  }
	
  // Update is called once per frame
  void Update () {
  }
}
