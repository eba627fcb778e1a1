/*
 * Scores sensor readings against stored per-pose statistics and returns the best-matching pose.
 * Asymptomatic holds mean and standard deviation pairs per pose for an asymptomatic set and a
 * diagnosed set, read from the last JSON line of StreamingAssets/asymptomatic.txt. WuhanLaboratory
 * turns each pose's pairs into a WuhanPneumonia with two Gaussian distributions. pcrTest feeds one
 * pose a reading, and pcrResult returns the best-scoring pose. WuhanPneumonia is a struct, so
 * every change goes to a copy that is written back to the dictionary.
 */
using System.Collections.Generic;
using System.IO;

public struct WuhanPneumonia
{
    private static readonly double BASE_CT = 0.05;
    public double virus;
    public double ct;
    public CSharpExpansion.GaussianDistribution pose_gd;
    public CSharpExpansion.GaussianDistribution asymptomatic_gd;

    public void reset()
    {
        virus = 0;
        // A ct of 1 is above BASE_CT, so a reset pose scores -3 until pcrTest sets a new ct.
        ct = 1;
    }

    public void set(string anchor, double value)
    {
        switch (anchor)
        {
            case "ct":
                ct = value;
                break;
            case "virus":
            // Any anchor other than "ct", including unknown ones, sets virus.
            default:
                virus = value;
                break;
        }
    }

    public void setDistribution(Pose pose, double mean, double std)
    {
        // Pose.None selects the asymptomatic distribution and every other pose selects pose_gd;
        // the pose value itself is not stored.
        if (pose == Pose.None)
        {
            asymptomatic_gd = new CSharpExpansion.GaussianDistribution(mean, std, 10000);
            asymptomatic_gd.Truncated(0, 1);
        }
        else
        {
            pose_gd = new CSharpExpansion.GaussianDistribution(mean, std, 10000);
            pose_gd.Truncated(0, 1);
        }
    }

    public void pcrTest(double virus)
    {
        // ct is one minus GetPValue of the reading under the asymptomatic distribution, and
        // pcrResult compares it with BASE_CT.
        ct = 1 - asymptomatic_gd.GetPValue(virus);
        this.virus = virus;
    }

    public double pcrResult()
    {
        // Above BASE_CT the pose is ruled out with -3. Otherwise the score is the reading's
        // z-score under pose_gd; for example, Mu 0.6, Sigma 0.1 and virus 0.75 give 1.5.
        if (ct > BASE_CT)
            return -3;
        return (virus - pose_gd.Mu) / pose_gd.Sigma;
    }
}

public class Asymptomatic
{
    static string path = Path.Combine(UnityEngine.Application.streamingAssetsPath, "asymptomatic.txt");

    /** <pose, (mean, std)> */
    public Dictionary<Pose, (double, double)> asymptomatic;
    public Dictionary<Pose, (double, double)> diagnosed;

    public Asymptomatic()
    {
        asymptomatic = new Dictionary<Pose, (double, double)>();
        diagnosed = new Dictionary<Pose, (double, double)>();
    }

    public void defineAsymptomatic(Pose pose, double mean, double std)
    {
        asymptomatic.Add(pose, (mean, std));
    }

    public void define(Pose pose, double mean, double std)
    {
        diagnosed.Add(pose, (mean, std));
    }

    public double getMean(Pose pose, bool is_diagnosed = false)
    {
        return is_diagnosed ? diagnosed[pose].Item1 : asymptomatic[pose].Item1;
    }

    public double getStd(Pose pose, bool is_diagnosed = false)
    {
        return is_diagnosed ? diagnosed[pose].Item2 : asymptomatic[pose].Item2;
    }

    public void save()
    {
        StreamWriter writer;
        // Each save adds one JSON line to the file, creating the file first if absent; load reads
        // the last line.
        if(!File.Exists(path))
        {
            writer = new FileInfo(path).CreateText();
        }
        else
        {
            writer = new FileInfo(path).AppendText();
        }
        writer.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(this));
        writer.Close();
        writer.Dispose();
    }

    public static Asymptomatic load()
    {
        StreamReader reader = new StreamReader(path);
        string json = reader.ReadToEnd().Trim();
        json = json.Substring(json.LastIndexOf('\n') + 1);
        reader.Close();
        return Newtonsoft.Json.JsonConvert.DeserializeObject<Asymptomatic>(json);
    }
}

public class WuhanLaboratory
{
    private Dictionary<Pose, WuhanPneumonia> pose_wp_dict;

    public WuhanLaboratory()
    {
        pose_wp_dict = new Dictionary<Pose, WuhanPneumonia>();
        load();
    }

    private void load()
    {
        Asymptomatic a = Asymptomatic.load();
        WuhanPneumonia p_none;
        foreach (Pose pose in Linker.ienumPoses())
        {
            // Pose.None gets no entry, and a pose missing from either saved set makes the indexers
            // in getMean or getStd throw.
            if (pose == Pose.None)
                continue;
            p_none = new WuhanPneumonia();
            p_none.reset();
            p_none.setDistribution(Pose.None, a.getMean(pose), a.getStd(pose));
            p_none.setDistribution(pose, a.getMean(pose, true), a.getStd(pose, true));
            pose_wp_dict.Add(pose, p_none);
        }
    }

    public void reset()
    {
        // The keys are copied to a list so the dictionary is not written while its keys are being
        // enumerated.
        foreach (Pose key in new List<Pose>(pose_wp_dict.Keys))
        {
            WuhanPneumonia value = pose_wp_dict[key];
            value.reset();
            pose_wp_dict[key] = value;
        }
    }

    public void pcrTest(Pose pose, double virus)
    {
        WuhanPneumonia value = pose_wp_dict[pose];
        value.pcrTest(virus);
        pose_wp_dict[pose] = value;
    }

    public Pose pcrResult()
    {
        Pose result = Pose.None;
        double max = -3;
        double temp;
        foreach (Pose key in pose_wp_dict.Keys)
        {
            temp = pose_wp_dict[key].pcrResult();
            // The comparison is strict and starts from -3, so a pose scoring -3 or less never
            // wins. Ties keep the first pose enumerated, and if nothing beats -3 the result is
            // Pose.None.
            if (temp > max)
            {
                max = temp;
                result = key;
            }
        }

        return result;
    }
}
