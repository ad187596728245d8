/*
 * Keeps one prefab per name from Resources/prefabs/goods and treats each prefab's Rigidbody2D mass
 * as that item's editable base mass. Start adds a frozen Rigidbody2D to any prefab lacking one,
 * indexes the prefabs by name, then loads a name,mass CSV from streaming assets and applies each
 * row through ChangeMass. ChangeMass and SaveMass let the level editor adjust and write back these
 * masses. GetBasicMass reads them and returns 0 for unknown names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;
using System.Text;
using com.puzzle.minigame.bases ;

public class ResourcesConfig : MonoSingleton<ResourcesConfig> 
{
    string massConfigPath;
	Dictionary<string,GameObject> resourcesItems = new Dictionary<string, GameObject>();
    // Use this for initialization
	IEnumerator Start()
    {
        var objs = Resources.LoadAll("prefabs/goods",typeof(GameObject));
        foreach (var obj in objs)
        {
            var item = obj as GameObject;
            // Guarantees that every indexed prefab has a body for the mass methods to read.
            // FreezeAll locks both position and rotation.
            if(!item.GetComponent<Rigidbody2D>())
            {
                item.AddComponent<Rigidbody2D>();
                item.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
            }
            // When two assets share a name, the first one loaded is kept.
            if (!resourcesItems.ContainsKey(obj.name))
            {
                resourcesItems.Add(obj.name, item);
            }
        }

        massConfigPath = Application.streamingAssetsPath + "/massConfig.csv";
        yield return LoadMass();
    }

    public float GetBasicMass(string resourcesName)
    {
        if (resourcesItems.ContainsKey(resourcesName))
        {
            return resourcesItems[resourcesName].GetComponent<Rigidbody2D>().mass;
        }
        return 0;
    }
    /// <summary>
    /// With by set to true, mass is added; otherwise it is replaced. The result is then truncated
    /// to a whole number, so a mass of 3 plus 1.8 becomes 4.8 and then 4. Unknown names return
    /// without any change or editor update.
    /// </summary>
    public void ChangeMass(string resourcesName,float mass,bool by)
    {
        if (resourcesItems.ContainsKey(resourcesName))
        {
            if(by)
            {
              resourcesItems[resourcesName].GetComponent<Rigidbody2D>().mass += mass;
            }else
            {
              resourcesItems[resourcesName].GetComponent<Rigidbody2D>().mass  = mass;
            }
        }
        else
        {
            return;
        }
        resourcesItems[resourcesName].GetComponent<Rigidbody2D>().mass = (int)resourcesItems[resourcesName].GetComponent<Rigidbody2D>().mass;
        if (null != GameItemOperation.CurrentSelect)
        {
            LevelEditorManager.UpdateMassInformation(resourcesItems[resourcesName].GetComponent<Rigidbody2D>().mass, GameItemOperation.CurrentSelect.GetCurrentMass());
        }
    }

    public void SaveMass()
    {
        StringBuilder builder = new StringBuilder();
        foreach(var item in resourcesItems)
        {
            // Writes one name,mass row per item separated by CRLF. The trailing CR and LF are
            // trimmed, so the file does not end with a line break.
            builder.AppendFormat("{0},{1}\r\n",item.Value.name,item.Value.GetComponent<Rigidbody2D>().mass);
        }
        using(var fs = new StreamWriter(File.Create(massConfigPath)))
        {
             fs.Write(builder.ToString().TrimEnd("\r\n".ToCharArray()));
        }
        LevelEditorManager.ShowEditorHint("保存重力配置成功");
        Debug.Log("[ResourecsConfig]保存重力配置成功");
    }

    IEnumerator LoadMass()
    {
        WWW mass = null;
        string massText = null;
        try
        {
            mass   =  new WWW(massConfigPath);
             yield return mass;
             massText = mass.text;
         }finally
         {
             if(mass != null)
             {mass.Dispose();}
         }
        if(string.IsNullOrEmpty(massText))
        {
            Debug.Log("[ResourecsConfig]读取重力配置失败");
            yield break;
        }else
        {
            // Splitting on either character yields empty entries between each CR and LF, and the
            // loop skips them.
            string[] lines = massText.Split("\r\n".ToCharArray());
            for (int i = 0; i < lines.Length;i++ )
            {
                if (string.IsNullOrEmpty(lines[i]))
                {
                    continue;
                }
                string[] fields = lines[i].Split(',');
                float parsedMass;
                float.TryParse(fields[1], out parsedMass);
                ChangeMass(fields[0], parsedMass, false);
            }
            Debug.Log("读取关卡编辑重力配置成功");
        }
    }
    #region model API
    protected override void Init()
    {
        
    }
    protected override void DisInit()
    {
        
    }

    #endregion
}
