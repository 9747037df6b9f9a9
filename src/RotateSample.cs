using UnityEngine;

public class RotateSample : MonoBehaviour {

    public string toFind1 = "my";
    public string toFind2 = "is";
    void Start()
    {
        /// sample string to extract content before toFind2
        string contentScreenTemp = "/storage/emulated/0/Android/data/com.abc.abc/files/screen_1080x1920_2017-05-25_12-09-41.png";
        int startIndex = 0;
        // When toFind2 is absent, the whole path is kept.
        int endIndex = contentScreenTemp.IndexOf(toFind2, startIndex);
        if (endIndex < 0) endIndex = contentScreenTemp.Length;

        // The match itself is excluded.
        string contentBeforeToFind2 = contentScreenTemp.Substring(startIndex, (endIndex - startIndex));
        Debug.LogError(contentBeforeToFind2 + "DCIM/Camera/");
    }
}
