/*
 * Rewrites prefab files on disk, swapping GUID text. When the component is enabled, it takes each
 * string in guidList in turn and scans every .prefab file under Assets/Resources/Prefab, searching
 * all subfolders of rootDir. Any file containing that string has every occurrence replaced with
 * targetGuid and is written back. Each rewritten file's path is logged.
 */
using UnityEngine;

public class ChangeGUIDLink : MonoBehaviour
{
    public string[] guidList;
    public string rootDir;
    public string targetGuid;

    void Awake()
    {
        // Awake runs before OnEnable, so whatever rootDir holds from the Inspector is replaced by
        // the process working directory before Find joins the Assets path onto it.
        rootDir = System.IO.Directory.GetCurrentDirectory();
    }

    private void OnEnable()
    {
        // The rewrite runs on every enable, not just the first.
        Find();
    }

    private void Find()
    {
        if (guidList != null)
        {
            for (int i = 0; i < guidList.Length; i++)
            {
                // The directory is listed again for each GUID, so a file changed for an earlier
                // GUID is read with its new text when a later one is searched.
                string[] findeds = System.IO.Directory.GetFiles(rootDir + "/Assets/Resources/Prefab", "*.prefab", System.IO.SearchOption.AllDirectories);
                if (findeds != null)
                {
                    for (int ii = 0; ii < findeds.Length; ii++)
                    {
                        string content = System.IO.File.ReadAllText(findeds[ii]);
                        if (content.Contains(guidList[i]))
                        {
                            Debug.Log(findeds[ii]);
                            // Plain text replacement of every match in the whole file, not only in
                            // GUID fields.
                            content = content.Replace(guidList[i], targetGuid);
                            System.IO.File.WriteAllText(findeds[ii], content);
                        }
                    }
                }
            }
        }
    }
}
