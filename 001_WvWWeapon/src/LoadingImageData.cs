/*
 * Keeps a local cache of downloaded loading-screen images and picks one at random to show. The
 * Create coroutine builds one element for each non-empty URL, pointing at a file in a LoadingImage
 * folder under persistent data that is named after the URL's last path segment. It then downloads
 * the files not yet on disk and deletes every other file already in that folder. Before Create has
 * run, the list is empty and a pick returns null.
 */
using UnityEngine;

using System.IO;
using System.Collections;
using System.Collections.Generic;


public class LoadingImageData
{
    private List<LoadingImageElement> m_elements = new List<LoadingImageElement>();

    public LoadingImageData()
    {
    }

    public IEnumerator Create(ImageUrlData[] image_urls)
    {
        // With no URLs the coroutine stops at once, leaving the previous element list and the
        // cached files untouched.
        if(image_urls == null || image_urls.Length < 1)
        {
            yield break;
        }

        var datas = System.Array.FindAll(image_urls, (image_url) =>
        {
            return !string.IsNullOrEmpty(image_url.ImgUrl);
        });

        string save_directory = string.Format("{0}/{1}", Application.persistentDataPath, "LoadingImage");
        if (!Directory.Exists(save_directory))
        {
            Directory.CreateDirectory(save_directory);
        }

        m_elements = new List<LoadingImageElement>(datas.Length);

        // Elements are added in reverse, so m_elements[i] matches datas[datas.Length - 1 - i];
        // with three URLs, element 0 is the third URL.
        for (int i = datas.Length - 1; i >= 0; --i)
        {
            ImageUrlData imageUrl = datas[i];
            LoadingImageElement element = new LoadingImageElement();
            {
                element.sprite_name = "LoadingBackground";
                element.main_progress_y = imageUrl.mainProgressY;
                element.sub_progress_y = imageUrl.subProgressY;
                element.file_path = string.Format("{0}/{1}", save_directory, Path.GetFileName(imageUrl.ImgUrl));
            }
            m_elements.Add(element);
        }

        // This snapshot is taken before any download, so files fetched below are never in it.
        // Files matched by an existing element are struck from it, and whatever remains is deleted
        // at the end.
        List<string> delete_files = new List<string>(Directory.GetFiles(save_directory));

        for (int i = m_elements.Count - 1; i >= 0; --i)
        {
            ImageUrlData image_url_data = datas[datas.Length - 1 - i];

            if (!File.Exists(m_elements[i].file_path))
            {
                // load file
                using (WWW www = new WWW(image_url_data.ImgUrl))
                {
                    yield return www;

                    // A file is written only for a download with no error and at least one byte. A
                    // failed download leaves no file, and GetRandomLoadingImage later drops its
                    // element.
                    if (string.IsNullOrEmpty(www.error) && www.bytes != null && www.bytes.Length > 0)
                    {
                        File.WriteAllBytes(m_elements[i].file_path, www.bytes);
                    }
                }
            }
            else
            {
                var index = delete_files.FindIndex((string file_path) =>
                {
                    return Path.GetFileName(file_path) == Path.GetFileName(m_elements[i].file_path);
                });

                if (index >= 0)
                {
                    delete_files.RemoveAt(index);
                }
            }
        }

        for (int i = delete_files.Count - 1; i >= 0; --i)
        {
            File.Delete(delete_files[i]);
        }
    }

    public void Dispose()
    {
        for(int i = m_elements.Count - 1; i >= 0; --i)
        {
            m_elements[i] = null;
        }
        m_elements.Clear();
    }

    public LoadingImageElement GetRandomLoadingImage()
    {
        LoadingImageElement element = null;

        for (int i = m_elements.Count - 1; i >= 0 && element == null; --i)
        {
            // Each miss removes one element as i drops by one, so Count stays at i + 1 and the
            // modulo never divides by zero. The result is null when no element's file exists.
            int index = Random.Range(0, int.MaxValue) % m_elements.Count;
            if (m_elements[index].ExistsFile())
            {
                element = m_elements[index];
            }
            else
            {
                m_elements.RemoveAt(index);
            }
        }

        return element;
    }
}

public class LoadingImageElement
{
    public string sprite_name;
    public float main_progress_y;
    public float sub_progress_y;
    public string file_path;

    public LoadingImageElement()
    {

    }

    public bool ExistsFile()
    {
        return File.Exists(this.file_path);
    }

    public Texture2D LoadTexture()
    {
        if (!ExistsFile())
        {
            return null;
        }

        byte[] bytes = File.ReadAllBytes(this.file_path);
        // LoadImage resizes the texture to the decoded image, so the starting 2x2 size doesn't
        // matter. Apply(true, true) updates mipmaps and marks the texture no longer readable from
        // script.
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(bytes);
        texture.Compress(false);
        texture.Apply(true, true);

        return texture;
    }
}
