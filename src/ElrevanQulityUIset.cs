/*
 * At Start, registers one shared OnValueChanged handler on four serialized toggles, so all four
 * array slots must be assigned; the handler reacts only when a toggle turns on.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElrevanQulityUIset : MonoBehaviour 
{
	[SerializeField]
	Toggle[] Qulity = new Toggle[4];
	
	// Use this for initialization
	void Start () {
		Qulity[0].onValueChanged.AddListener (OnValueChanged);
		Qulity[1].onValueChanged.AddListener (OnValueChanged);
		Qulity[2].onValueChanged.AddListener (OnValueChanged);
		Qulity[3].onValueChanged.AddListener (OnValueChanged);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	private void OnValueChanged(bool check)
	{		
		if(check)
		{
			for(int i=0;i<4;i++)
			{
			}
		}
	}
}
