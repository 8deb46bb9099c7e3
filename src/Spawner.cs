using UnityEngine;

public class Spawner : MonoBehaviour
{
    public GameObject[] groups;
    // preview of the blocks
    private Transform next;
    private GameObject nextBlock;

    // Start is called before the first frame update
    private void Start()
    {
        // The spawner needs a child named "Next" where the preview block waits.
        next = transform.Find("Next");
        // get a random group of the blocks
        int idx = Random.Range(0, groups.Length);
        // The first preview is created and then made active at once, so a block is falling from
        // the start.
        nextBlock = Instantiate(groups[idx], next.position, Quaternion.identity);
        SpawnNext();
    }

    // to spawn the next block
    public void SpawnNext()
    {
        nextBlock.transform.position = transform.position;
        // The preview becomes the active block, and a new preview is created with Groups disabled
        // so it stays still.
        nextBlock.GetComponent<Groups>().enabled = true;
        int idx = Random.Range(0, groups.Length);
        nextBlock = Instantiate(groups[idx], next.position, Quaternion.identity);
        nextBlock.GetComponent<Groups>().enabled = false;
    }
}
