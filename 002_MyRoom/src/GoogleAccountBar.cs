/*
 * Holds one account name for a list bar and copies it into the UILabel on a named child object
 * each time it is set.
 */
using UnityEngine;

public class GoogleAccountBar : MonoBehaviour
{
    private string accountName;
    public string AccountName
    {
        get { return accountName; }
        set
        {
            accountName = value;
            gameObject.transform.Find (Module.gxm<string>(2019397863u)).GetComponent<UILabel>().text = value;
        }
    }
}
