/*
 * Scratch component for exercising error reporting: Start prints subview tags, runs a loop that
 * throws and catches ModGameException, then runs a check that gathers every failed condition into
 * one exception and warns its message. ModGameException takes its text from the Errors tables.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Collections.Generic;

using FrostweepGames.Plugins.NativeGallery;
using ICSharpCode.SharpZipLib.Zip;
using static Utils;

public class Test : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GameConfig.printSubviewTags();

        foo(10);

        try {
            checkConfig2();
        }
        catch(ModGameException exception)
        {
            warn(exception.Message);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public virtual void virtualTest()
    {
        log("Test");
    }

    private void loadSomething()
    {
        List<string> sprites = new List<string>();
        string k_gm2_sprites_path = Path.Combine(Path.Combine(Application.streamingAssetsPath, "PlayerData"), ConfigData.area_code);
        k_gm2_sprites_path = Path.Combine(k_gm2_sprites_path, ConfigData.school_code);
        k_gm2_sprites_path = Path.Combine(k_gm2_sprites_path, "m");

        // C# requires the specific catches to come before the general Exception catch; each one
        // logs the exception's type name, then its message.
        try{
            string[] directories = Directory.GetDirectories(k_gm2_sprites_path);
            foreach (string directory in directories)
            {
                DirectoryInfo dirInfo = new DirectoryInfo(directory);
                sprites.Add(dirInfo.Name);
                string[] files = Directory.GetFiles(directory);
                foreach (string f in files)
                {
                    FileInfo fileInfo = new FileInfo(f);
                }
            }
        } catch (DirectoryNotFoundException e)
        {
            error(e.GetType().ToString());
            error(e.Message);
        } catch (FileNotFoundException e)
        {
            error(e.GetType().ToString());
            error(e.Message);
        } catch (Exception e)
        {
            error(e.GetType().ToString());
            error(e.Message);
        }
    }

    /// <summary>
    /// Any exception thrown while deserializing is caught and logged as its type name and message.
    /// </summary>
    private void jsonDeserialize()
    {
        var json = @"blah";
        try {
            JsonConvert.DeserializeObject<ProjectConfig>(json);
        }
        catch(Exception e)
        {
            error(e.GetType().ToString());
            error(e.Message);
        }
    }

    /// <summary>
    /// i runs from 0 to num inclusive; at i 5 and 7 an exception is thrown and warned, and the loop
    /// continues.
    /// </summary>
    private void foo(int num)
    {
        for(int i=0; i<=num; i++)
        {
            try {
                if (i == 5)
                {
                    throw new ModGameException(GameError.NoBackgoundImage);
                }

                if (i == 7)
                {
                    throw new ModGameException(GameError.NoKeys);
                }

                log($"{i}");
            }
            catch (ModGameException exception)
            {
                warn(exception.Message);
            }
        }
    }

    /// <summary>
    /// Stops at the first failed check, so only the background-image error is raised here.
    /// </summary>
    private void checkConfig()
    {
        string image = "";
        List<string> keys = new List<string>();
        if(image == "")
        {
            throw new ModGameException(GameError.NoBackgoundImage);
        }

        if(keys.Count == 0)
        {
            throw new ModGameException(GameError.NoKeys);
        }
    }

    /// <summary>
    /// Collects every failed check and throws once through the List overload; with the empty values
    /// here both checks fail, so it always throws.
    /// </summary>
    private void checkConfig2()
    {
        List<GameError> exception_list = new List<GameError>();
        string image = "";
        List<string> keys = new List<string>();

        if (image == "")
        {
            exception_list.Add(GameError.NoBackgoundImage);
        }

        if (keys.Count == 0)
        {
            exception_list.Add(GameError.NoKeys);
        }

        if (exception_list.Count > 0)
        {
            throw new ModGameException(exception_list);
        }
    }
}

/// <summary>
/// Each constructor logs a runtime type name; the dictionary and list forms read the first key or
/// element, so they need a non-empty argument.
/// </summary>
public class Generics<T>
{
    public Generics(Dictionary<T, int> val)
    {
        var enumerator = val.Keys.GetEnumerator();
        enumerator.MoveNext();
        log(enumerator.Current.GetType().Name);
    }

    public Generics(List<T> list)
    {
        log(list[0].GetType().Name);
    }

    /// <summary>
    /// For new Generics&lt;int&gt;(5) this logs Int32, True, False, False.
    /// </summary>
    public Generics(T val)
    {
        log(val.GetType().Name);
        log(val.GetType().Name.Equals("Int32").ToString());
        log(val.GetType().Name.Equals("Sprite").ToString());
        log(val.GetType().Name.Equals("String").ToString());
    } 
}

/// <summary>
/// Message returns only the text built from Errors.game_error_msg_dict; a GameError with no entry
/// there makes the constructor throw KeyNotFoundException.
/// </summary>
public class ModGameException : Exception
{
    private string msg;
    public override string Message { 
        get { return this.msg; }
    }

    public ModGameException(GameError gameError)
    {
        this.msg = Errors.game_error_msg_dict[gameError];
    }

    /// <summary>
    /// Each text is prefixed with a newline, so the message begins with a line break.
    /// </summary>
    public ModGameException(params GameError[] gameErrors)
    {
        foreach(GameError game_error in gameErrors)
        {
            msg += $"\n{Errors.game_error_msg_dict[game_error]}";
        }
    }

    public ModGameException(List<GameError> gameErrors)
    {
        foreach(GameError game_error in gameErrors)
        {
            // msg starts null, so the first text gets no separator and each later one is preceded
            // by ", ".
            msg += (msg == null ? "" : ", ") + Errors.game_error_msg_dict[game_error];
        }
    }
}
