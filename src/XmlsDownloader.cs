/*
 * Round-trip check against the server. On Start it uploads a minimal level XML under a random
 * name, waits, and downloads the same file back. It then logs whether the file came back missing,
 * empty, malformed or intact. Every outcome is only printed; nothing is returned or stored.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Text;

using UnityEngine.UI;



public class XmlsDownloader : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        StartCoroutine(UploadLevel());

    }


    IEnumerator UploadLevel()
    {
        XmlDocument map = new XmlDocument();
        map.LoadXml("<level></level>");

        byte[] levelData = System.Text.Encoding.UTF8.GetBytes(map.OuterXml);

        // The name is the first six characters of a random file name, uppercased; for example
        // 'k3x9qz2a.p1f' becomes 'K3X9QZ.xml'.
        string fileName = Path.GetRandomFileName();
        fileName = fileName.Substring(0, 6);
        fileName = fileName.ToUpper();
        fileName = fileName + ".xml";


        WWWForm form = new WWWForm();
        print("form created ");
        form.AddField("action", "xmls download");
        form.AddField("file", "file");
        // The binary field reuses the name 'file' of the text field added just before it.
        form.AddBinaryData("file", levelData, fileName, "text/xml");
        print("binary data added ");


        WWW upload = new WWW(ServerData.address + "XmlsUpload.php", form);

        print("www created");

        // Yielding the WWW suspends the coroutine until the request finishes.
        yield return upload;

        print("after yield w");

        if (upload.error != null)
        {
            print("error");
            print(upload.error);
        }
        else
        {
            // Only a fully sent, finished upload is checked further; otherwise the coroutine ends
            // without output.
            if (upload.uploadProgress == 1 && upload.isDone)
            {

                // Waits five seconds before fetching the file back from the server's Xmls folder
                // under the same name.
                yield return new WaitForSeconds(5.0f);

                WWW levelFile = new WWW(ServerData.address + "Xmls/" + fileName);
                yield return levelFile;

                if (levelFile.error != null)
                {
                    print("error 2");
                    print(levelFile.error);
                }
                else
                {
                    if (levelFile.text != null && levelFile.text != string.Empty)
                    {
                        // The file counts as valid only if it contains both level tags.
                        if (levelFile.text.Contains("<level>") && levelFile.text.Contains("</level>"))
                        {
                            print("Level File " + fileName + " Contents are: " + "\n\n" + levelFile.text);
                            print("Finished Uploading Level " + fileName);
                        }
                        else
                        {
                            print("Level File " + fileName + " is Invalid");
                        }
                    }
                    else
                    {
                        print("Level File " + fileName + " is Empty");
                    }
                }
            }
        }
    }
}
