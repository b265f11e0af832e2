/*
 * Pressing Space spawns 120 copies of the template at this object's position, each with a random
 * rotation on all three axes, the template's scale, and this object as parent.
 */
using UnityEngine;

public class CrateProductSpawner : MonoBehaviour {
    public GameObject template;

	void Update () {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            for (int i = 0; i < 120; i++)
            {
                GameObject product = Instantiate(template);
                product.transform.position = transform.position;
                product.transform.rotation = Quaternion.Euler(Random.value * 360, Random.value * 360, Random.value * 360);
                product.transform.localScale = template.transform.localScale;
                product.transform.SetParent(transform, true);
            }
        }
	}
}
