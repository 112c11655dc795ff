using System;

using UnityEngine;

public class TreeGen : MonoBehaviour {
	public Transform[] attachmentPoints;
	public ProbabilisticPrefab[] leafPool;

	void Start () {
		transform.Rotate(new Vector3(0, UnityEngine.Random.Range(0, 360), 0));

		// Without attachment points or leaves, the trunk still gets its random yaw.
		if (attachmentPoints.Length == 0 || leafPool.Length == 0)
			return;

		//should be the same type of leaf, best to make prefab tied to leaf so you dont get a mixed leaf clump, that would look weird
		UnityEngine.Object leaf = SelectLeaf();
		if (leaf != null) {
			for (int i = 0; i < attachmentPoints.Length; i++) {
				// This jitter of ±5 degrees stays on the attachment point, and the leaf copies its
				// rotation.
				attachmentPoints[i].Rotate(new Vector3(0, UnityEngine.Random.Range(-5f, 5f), 0));
				GameObject obj = Instantiate(leaf, attachmentPoints[i].position, attachmentPoints[i].rotation) as GameObject;
				obj.transform.parent = transform;
			}
		}
	}	

	/// <summary>
	/// Weighted pick. The draw falls in [0, total) and the first entry whose running sum exceeds it
	/// wins. For example, with weights 1 and 3, a draw of 0 picks the first and 1 to 3 picks the
	/// second. Zero-weight entries are never chosen this way.
	/// </summary>
	UnityEngine.Object SelectLeaf(){
		if (leafPool.Length == 0)
			return null;
				
		int total = 0;
		
		for(int i = 0; i < leafPool.Length; i++) {
			total += leafPool[i].weight;
		}
		
		int num = UnityEngine.Random.Range(0, total);
		total = 0;
		
		for(int i = 0; i < leafPool.Length; i++) {
			total += leafPool[i].weight;
			
			if(num < total)
				return leafPool[i].prefab;
		}
		
		// Reached when all weights are zero, since the draw is then 0 and never below a total of
		// 0; the last entry is used.
		return leafPool[leafPool.Length-1].prefab;
	}
}
