/*
 * Keeps a photo gallery as PNG files under Application.persistentDataPath, indexed in PlayerPrefs
 * by a comma-separated name list and a running counter. Saving writes the file and then appends
 * its name; removing deletes the file and then drops the name. Every reader splits the list on
 * commas and skips blank entries, so stray or trailing commas do no harm and indices count only
 * non-blank names.
 */
using System.IO;
using BrileVel.Utility;
using UnityEngine;

namespace BrileVel.Service
{
    public class GalleryUtils:MonoBehaviour{
        // 相册存储文件名
        private static string photoindexname = "gallery_photoindex";
        private static string photolistname  = "gallery_photonames";

        // 获取当前最大ID
        public static string GeneratePhotoName()
        {
            // The counter is bumped and saved before the name is returned, and deletions never
            // lower it; e.g. a stored 4 yields "cmphoto_5" and leaves 5 stored.
            int currIndex = TypeParse.StrToInt(PlayerPrefs.GetInt(photoindexname), 0);
            currIndex += 1;
            PlayerPrefs.SetInt(photoindexname, currIndex);
            return "cmphoto_" + currIndex.ToString();
        }

        // 获取相片名称列表
        public static string GetPhotoNames()
        {
            return PlayerPrefs.GetString(photolistname);
        }
        // 保存图片名称列表
        public static void SavePhotoNames(string data)
        {
            PlayerPrefs.SetString(photolistname, data);
        }
        // 添加新的相片
        public static void AppendPhotoNames(string photo_name)
        {
            if (photo_name == string.Empty) return;
            string newData = string.Empty;
            // Rebuilds the list without blanks and appends the new name with no trailing comma:
            // "a,,b" plus "c" becomes "a,b,c"; duplicates are not checked.
            string[] names = GetPhotoNames().Split(',');
            foreach(string nm in names)
            {
                if (nm.Trim() == string.Empty) continue;
                newData += nm + ",";
            }
            newData += photo_name;
            SavePhotoNames(newData);
        }
        // 删除相片
        public static void RemovePhotoName(string photo_name)
        {
            if (photo_name.Trim() == string.Empty) return;
            string newData = string.Empty;
            string[] names = GetPhotoNames().Split(',');
            foreach(string nm in names)
            {
                if (nm.Trim() == string.Empty) continue;
                // Drops every entry that matches after trimming and leaves a trailing comma:
                // removing "b" from "a,b,c" stores "a,c,".
                if (photo_name.Trim() == nm.Trim()) continue;
                newData += nm + ",";
            }
            SavePhotoNames(newData);
        }
        // 删除相片文件
        public static void RemovePhotoFile(string photo_name)
        {
            if (photo_name == string.Empty) return;
            // The path comes from GetPhotoPath, which builds the same path that SavePhoto writes
            // to.
            File.Delete(GetPhotoPath(photo_name));
        }
        // 删除相片保存记录、相片存储文件
        public static void RemovePhoto(string photo_name)
        {
            // The file is deleted before the list entry, so if File.Delete throws, the name stays
            // listed.
            RemovePhotoFile(photo_name);
            RemovePhotoName(photo_name);
            Debug.Log("RemovePhoto:" + photo_name);
        }
        // 删除所有相片
        public static void RemoveAllPhoto()
        {
            // Names are read once up front, so RemovePhoto rewriting the stored list on each call
            // does not disturb this loop.
            string[] photoNames = GetPhotoNames().Split(',');
            foreach(string name in photoNames)
            {
                if (name.Trim() == string.Empty) continue;
                RemovePhoto(name);
            }
        }
        // 按顺序序号删除相片
        public static void RemovePhotoAtIndex(int index)
        {
            // An out-of-range index gives an empty name, which both removal steps ignore, so only
            // the log line runs.
            RemovePhoto(PhotoAtIndex(index));
        }
        // 按顺序序号查询ID
        public static string PhotoAtIndex(int index)
        {
            string[] names = GetPhotoNames().Split(',');
            // Exits early when even the raw split is too short; otherwise the index is zero-based
            // over non-blank names, e.g. "a,c," gives "c" for 1 and an empty string for 2.
            if (names.Length <= index) return string.Empty;
            int l = 0;
            foreach(string nm in names)
            {
                if (nm.Trim() == string.Empty) continue;
                if (l == index)
                {
                    return nm;
                }
                l++;
            }
            return string.Empty;
        }

        // 获取相片数量
        public static int PhotoCount()
        {
            string [] names = GetPhotoNames().Split(',');
            int count = 0;
            foreach(string name in names)
            {
                if (name.Trim() == string.Empty) continue;
                count++;
            }
            return count;
        }
        // 获取相片存储路径
        public static string GetPhotoPath(string photo_name)
        {
            return string.Format("{0}/{1}.png", Application.persistentDataPath, photo_name);
        }
        // 保存相片文件、存储记录
        public static void SavePhoto(string photo_name, byte[] imgBuffer)
        {
            // Writes to the same path GetPhotoPath builds; the name is added to the list only
            // after the write succeeds.
            File.WriteAllBytes(Application.persistentDataPath + "/" + photo_name + ".png", imgBuffer);
            AppendPhotoNames(photo_name);
            Debug.Log(GetPhotoNames());
        }
        // 保存相片，文件默认生成
        public static void SavePhoto(byte[] imgBuffer)
        {
            SavePhoto(GeneratePhotoName(), imgBuffer);
        }
    }
}
