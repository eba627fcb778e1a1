/*
 * Loads image files as Unity sprites through UnityWebRequest and reads image dimensions from disk
 * with System.Drawing. The size strings it builds have the form "width_height". loadSprites and
 * the string overload of loadSprite split them back into the two ints that loadTexture2D uses to
 * create the texture before the image data fills it.
 */
using System.IO;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using UnityAsync;
using UnityEngine.UI;

public class ImageLoader : MonoBehaviour
{

    /// <summary>
    /// Returns one entry per path, in order; an empty path gives a null sprite, so indexes stay
    /// aligned with paths and sizes. sizes[i] must be "width_height" for every non-empty path, or
    /// int.Parse throws.
    /// </summary>
    public static async Task<List<Sprite>> loadSprites(List<string> paths, List<string> sizes){
        var sprites = new List<Sprite>();
        int len = paths.Count;
        for(int i=0; i<len; i++){
            Sprite sprite;
            if(paths[i].Equals(string.Empty)){
                sprite = null;
            }
            else{
                string path = paths[i];
                Utils.log("Loading " + path);
                var width_height = sizes[i].Split('_');
                sprite = await loadSprite(path, int.Parse(width_height[0]), int.Parse(width_height[1]));
            }
            sprites.Add(sprite);
        }
        return sprites;
    }
    public static async Task<Sprite> loadSprite(string path, string width_height){
        string[] wh = width_height.Split('_');
        Texture2D texture = await loadTexture2D(path, int.Parse(wh[0]), int.Parse(wh[1]));
        // A failed request gives no texture and so no sprite.
        if (texture == null) return null;
        // The pivot (0,0) is the bottom-left corner, at 100 pixels per unit.
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0), 100.0f);
    }

    public static async Task<Sprite> loadSprite(string path, int width, int height){
        Texture2D texture = await loadTexture2D(path, width, height);
        if (texture == null) return null;
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0), 100.0f);
    }

    /// <summary>
    /// Returns null when the request ends in a network or HTTP error. Texture2D.LoadImage resizes
    /// the texture to the decoded image, so width and height only set its starting size.
    /// </summary>
    public static async Task<Texture2D> loadTexture2D(string path, int width, int height){
        UnityWebRequest image_request = UnityWebRequestTexture.GetTexture(path);
        await MyAsync.GetAwaiter(image_request.SendWebRequest());
        while(!image_request.isDone && !(image_request.isNetworkError || image_request.isHttpError));
        if(image_request.isNetworkError || image_request.isHttpError){
            return null;
        }
        Texture2D texture = new Texture2D(width, height);
        byte[] image_data = image_request.downloadHandler.data;
        texture.LoadImage(image_data);
        return texture;
    }

    public static List<string> loadImageSizes(List<string> files_path){
        List<string> sizes = new List<string>();
        int len = files_path.Count;
        for(int i=0; i<len; i++){
            string path = files_path[i];
            sizes.Add(formatImageSize(path));
        }
        return sizes;
    }
    public static string formatImageSize(string path){
        // An empty path gives "" without touching the disk.
        if(path.Equals(string.Empty)){
            return "";
        }
        else{
            var (width, height) = getImageSizeFromPath(path);
            return $"{width}_{height}";
        }
    }

    public static (int, int) getImageSizeFromPath(string path){
        // Opens the file from the local file system; the image is disposed once its size has been
        // read.
        using(var image = System.Drawing.Image.FromFile(path)){
            var size = image.Size;
            return (size.Width, size.Height);
        }
    }
}
