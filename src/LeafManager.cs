/*
 * Spawns LeafFly leaves under this object: eight at once across x from -20 to 25 when it starts,
 * then one more every five seconds near the left edge at x between -20 and -21.
 */
using UnityEngine;

public class LeafManager : MonoBehaviour
{
    GameObject leafPrefab;
    float time;

    void Start()
    {
        leafPrefab = (GameObject)Resources.Load("Prefabs/0_00C_PrologueIntro/LeafFly");

        for (int i = 0; i < 8; i++)
        {
            GameObject _leaf = Instantiate(leafPrefab) as GameObject;
            _leaf.transform.parent = transform;
            LeafFly lf = _leaf.GetComponent<LeafFly>();
            lf.SetStartX(Random.Range(-20f, 25f));
            lf.SetStartY(-9f, 9f);
            lf.SetSize(0.3f, 1f);
            lf.SetAngleSpeed(8f, 15f);
        }

    }

    void Update()
    {

        // time starts at 0, so the first Update spawns a leaf at once and resets the five-second
        // countdown.
        time -= Time.deltaTime;
        if (time < 0)
        {
            time = 5;
            GameObject _leaf = Instantiate(leafPrefab) as GameObject;
            _leaf.transform.parent = transform;

            LeafFly lf = _leaf.GetComponent<LeafFly>();
            lf.SetStartX(Random.Range(-20f, -21f));
            lf.SetStartY(-9f, 9f);
            lf.SetSize(0.3f, 1f);
            lf.SetAngleSpeed(8f, 15f);
        }
    }
}
