/*
 * Component holding a single public integer id, currentId, for other code to read.
 */
using UnityEngine;

public class CurrentDownloadCategoryDetails : MonoBehaviour
{
	public int currentId;
}
