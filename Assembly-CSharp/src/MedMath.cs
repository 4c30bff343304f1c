/*
 * Models a patient's bleeding over time and turns the blood lost into vitals, responsiveness,
 * posture and a triage colour. Callers append timed injury or treatment events with AddEvent or
 * Add. Each append replays the whole event list in RecalcAll, which sums bleed rate and efficiency
 * per body region and stores two things: the loss up to the last event and the current per-minute
 * rate. Later queries such as Condition, Presentation and GetVitals carry that loss forward to the
 * present through CalcLossDT and divide it by a weight-based blood volume. They then map the
 * resulting fraction through threshold tables, further capped by the lowest positive limits any
 * event carries. The vitals formulas are piecewise in the lost fraction, and BP reads an age value
 * from a SimplePatient component on the same object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class MedMath : MonoBehaviour
{
    /// <summary>
    /// Per-region rate and efficiency sums from the latest replay or AddToRateList call; each
    /// region appears at most once.
    /// </summary>
    List<Blood> rates = new List<Blood>();
    /// <summary>
    /// Time up to which lastLost has been accumulated; RecalcAll sets it to the last event's time
    /// and CalcLossDT moves it forward.
    /// </summary>
    DateTime lastCalc = DateTime.Now;
    /// <summary>
    /// Blood lost up to lastCalc, the amount Presentation prints in mL.
    /// </summary>
    double lastLost = 0;
    /// <summary>
    /// Combined loss per minute in effect after the latest event: the sum over regions of Rate
    /// times (1 - Eff).
    /// </summary>
    double lastRate = 0;

    /// <summary>
    /// Kept in the order added, not sorted by time; the replay and every check walk it in that
    /// order.
    /// </summary>
    List<Edata> Events = new List<Edata>();


    /// <summary>
    /// Overload version that takes in an ID
    /// </summary>
    public void AddEvent(string _type, int _tableID, DateTime _dT, string _desc, int _bodyReg, double _rate, double _eff, int _maxAnim, int _maxVerb, int _maxEye, int _maxMotor)
    {
        // Stores the table ID on top of the fields Add records, then replays every event so the
        // stored loss and rate include this one.
        Events.Add(new Edata
        {
            Type = _type,
            ID = _tableID,
            Dt = _dT,
            Desc = _desc,
            BodyReg = _bodyReg,
            Rate = _rate,
            Eff = _eff,
            MaxAnim = _maxAnim,
            MaxVerb = _maxVerb,
            MaxEye = _maxEye,
            MaxMotor = _maxMotor
        });

        RecalcAll();
    }

    /// <summary>
    /// Records an event whose ID stays 0 and replays all events, so each call costs time in
    /// proportion to the number of events.
    /// </summary>
    public void Add(string _type, DateTime _dT, string _desc, int _bodyReg, double _rate, double _eff, int _maxAnim, int _maxVerb, int _maxEye, int _maxMotor)
    {
        Events.Add(new Edata
        {
            Type = _type,
            Dt = _dT,
            Desc = _desc,
            BodyReg = _bodyReg,
            Rate = _rate,
            Eff = _eff,
            MaxAnim = _maxAnim,
            MaxVerb = _maxVerb,
            MaxEye = _maxEye,
            MaxMotor = _maxMotor
        });

        RecalcAll();
    }

    /// <summary>
    /// Rebuilds the bleeding state from scratch by walking Events in order. Before applying each
    /// event it charges the rate left by the previous one for the minutes between their times, so
    /// loss is a sum of constant-rate segments ending at the last event's time. Example: a bleed of
    /// 100 per minute on region 3, then two minutes later a treatment on region 3 with eff 0.5,
    /// gives 200 lost and a rate of 50 afterwards.
    /// </summary>
    void RecalcAll()
    {
        double mLoss = 0;
        double mBloodLoss = 0;
        // With no events this value ends up in lastCalc, so an empty list restarts the clock at
        // now with zero loss and zero rate.
        DateTime lastTime = DateTime.Now;
        List<Blood> br = new List<Blood>();
        int count = 0;

        foreach (Edata e in Events)
        {
            // The first event has no earlier time to measure from, so nothing accrues before it.
            if (count > 0)
            {
                TimeSpan delta = e.Dt - lastTime;
                mBloodLoss += mLoss * delta.TotalMinutes;
            }

            int index = br.FindIndex(element => element.Region == e.BodyReg);

            // A new region is created with zero rate and eff, and the lines below add this event's
            // values, so each event counts once. Example: rate 10 and eff 0.25 give 10 and 0.25.
            if (index == -1)
            {
                br.Add(new Blood
                {
                    Region = e.BodyReg,
                    Rate = 0,
                    Eff = 0
                });

                index = br.FindIndex(element => element.Region == e.BodyReg);
            }

            if (index > -1)
            {
                br[index].Rate += e.Rate;
                br[index].Eff += e.Eff;
            }

            // The rate is rebuilt from all regions after each event, so a treatment on one region
            // changes only that region's term.
            mLoss = 0;

            foreach (Blood b in br)
            {
                // Eff is capped at 1 by the Blood setter, so efficiency summed past 1 stops a
                // region's bleeding instead of making its term negative.
                mLoss += (b.Rate * (1 - b.Eff));
            }

            lastTime = e.Dt;

            count++;
        }

        // Replaces the region list and the running totals as a whole, discarding anything
        // AddToRateList changed since the last replay.
        rates = br;
        lastCalc = lastTime;
        lastLost = mBloodLoss;
        lastRate = mLoss;
    }

    /// <summary>
    /// Adds one event's rate and efficiency to the current region sums without replaying Events,
    /// then recomputes lastRate from every region. CalcLossDT applies lastRate to the whole span
    /// since lastCalc. The loss up to now must therefore be folded in before this call, or the new
    /// rate is charged back to that earlier time.
    /// </summary>
    void AddToRateList(int bodyReg, double rate, double eff)
    {
        int index = rates.FindIndex(element => element.Region == bodyReg);

        if (index == -1)
        {
            rates.Add(new Blood
            {
                Region = bodyReg,
                Rate = 0,
                Eff = 0
            });

            index = rates.FindIndex(element => element.Region == bodyReg);
        }

        if (index != -1)
        {
            rates[index].Rate += rate;
            rates[index].Eff += eff;
        }
        else
        {
            UnityEngine.Debug.Log("*******ERROR: index should not be -1");
        }

        double mLoss = 0;

        foreach (Blood b in rates)
        {
            mLoss += (b.Rate * (1 - b.Eff));
        }

        lastRate = mLoss;
    }

    /// <summary>
    /// Charges lastRate for the minutes from lastCalc to end, adds that to lastLost and moves
    /// lastCalc to end, so repeated calls each add only the time since the previous call. Example:
    /// lastRate 50 and three minutes elapsed add 150 to lastLost.
    /// </summary>
    double CalcLossDT(DateTime end)
    {
        TimeSpan delta = end - lastCalc;
        lastCalc = end;

        lastLost += lastRate * delta.TotalMinutes;

        return lastLost;
    }

    /// <summary>
    /// Same accrual as CalcLossDT, with the end fixed at the current time.
    /// </summary>
    double CalcLoss()
    {
        DateTime end = DateTime.Now;
        TimeSpan delta = end - lastCalc;
        lastCalc = end;

        lastLost += lastRate * delta.TotalMinutes;

        return lastLost;
    }

    #region Treatment Checkers
    //CHECK treatments AVAILABLE
    public List<KeyValuePair<int, string>> GetEventsType(string type)
    {
        // Collects (body region, description) pairs from every event whose Type matches exactly,
        // in the order added; duplicates are kept, and an unknown type yields an empty list.
        List<KeyValuePair<int, string>> treatmentList = new List<KeyValuePair<int, string>>();

        foreach (Edata e in Events)
        {
            if (e.Type == type)
            {
                treatmentList.Add(new KeyValuePair<int, string>(e.BodyReg, e.Desc));
            }
        }

        return treatmentList;
    }

    public bool checkTreatments(int bodyreg, string name)
    {
        // Matches events of any type, not only treatments, whose region and description both equal
        // the arguments, and stops at the first hit.
        foreach (Edata e in Events)
        {
            if (e.BodyReg == bodyreg && e.Desc == name)
            {
                return true;
            }
        }

        return false;
    }

    public bool checkTreatmentsExist()
    {
        // The comparison with "Treat" is exact and case-sensitive, so other spellings count as
        // non-treatments.
        foreach (Edata e in Events)
        {
            if (e.Type == "Treat")
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    //Check for INJURIES
    #region Checkers For Injuries
    public bool checkInjuries(int bodyreg)
    {
        // True when any event, injury or treatment, is on this region.
        foreach (Edata e in Events)
        {
            if (e.BodyReg == bodyreg)
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckIfInjuriesExist()
    {
        // Only events on regions 1 through 7 count; events on other region numbers, such as 0, are
        // ignored.
        for (int i = 1; i <= 7; i++)
        {
            foreach (Edata e in Events)
            {
                if (e.BodyReg == i)
                {
                    return true;
                }
            }

        }
        return false;
    }

    public bool checkTreatmentIds(int treatmentId)
    {
        return false;
    }
    #endregion

    public KeyValuePair<double, string> Condition(double weight)
    {
        // Blood volume is 70 per kilogram, so 80 kg gives 5600.
        double tVol = TotalVol(weight);
        double bloodLoss = 0;;
        double bloodPercent = 0;

        // Once stored loss exceeds the volume, the fraction is pinned at 1 and CalcLossDT is
        // skipped, so lastCalc and lastLost stop advancing. Otherwise, for 80 kg with 1400 lost,
        // the fraction is 0.25, which Animation turns into Sitting unless an event caps it lower.
        if (lastLost <= tVol)
        {
            bloodLoss = CalcLossDT(DateTime.Now);
            bloodPercent = PercentLoss(tVol, bloodLoss);
        }
        else
        {
            bloodPercent = 1;
        }

        string anim = Animation(bloodPercent, Min("Anim"));

        // Key is the fraction of volume lost, which the vitals functions take as input; Value is
        // the posture name.
        return new KeyValuePair<double, string>(bloodPercent, anim);
    }

    /// <summary>
    /// Returns presentation string for vitals UI output
    /// </summary>
    /// <param name="weight"></param>
    /// <returns></returns>
    public string Presentation(double weight)
    {
        // Condition has already advanced the running loss to now, so the CalcLossDT call below
        // adds only the moments between the two calls.
        KeyValuePair<double, string> c = Condition(weight);
        double tVol = TotalVol(weight);
        double bloodLoss = CalcLossDT(DateTime.Now);

        // The printed volume is capped at the total, so it never shows more than the patient
        // holds.
        if (bloodLoss > tVol)
        {
            bloodLoss = tVol;
        }

        bloodLoss = Math.Round(bloodLoss, 0);

        // Every vital is derived from the same fraction c.Key, so one call gives a consistent
        // snapshot; BP includes random jitter and can differ between calls at the same fraction.
        return (
            "\n" +
            "ASSESSMENT:" +
            "\nBP: " + Bp(c.Key) + " | P: " + Pulse(c.Key) + " | R: " + Resp(c.Key) + 
            "\nCapillary Refill: " + CapRef(c.Key) +
            "\nRadial Pulse Pressure: " + PulsePres(c.Key) +
            "\n" +
            "\nEye Opening: " + Eye(c.Key) +
            "\nVerbal Response: " + Verbal(c.Key) + 
            "\nMotor Response: " + Motor(c.Key) + 
            "\n" +
            "[DEBUG: " + Math.Round(c.Key * 100, 1) + "%, " + bloodLoss + "mL]\n");
    }

    /// <summary>
    /// Returns Array of vitals in this order: BP, P, R, CapRef, Eye, Verbal, Motor, PulsePresence
    /// </summary>
    /// <param name="weight"></param>
    /// <returns></returns>
    public string[] GetVitals(double weight)
    {
        // Like Presentation, this advances the running loss to now as a side effect.
        KeyValuePair<double, string> cond = Condition(weight);
        double tVol = TotalVol(weight);
        double bloodLoss = CalcLossDT(DateTime.Now);        

        if (bloodLoss > tVol)
        {
            bloodLoss = tVol;
        }

        bloodLoss = Math.Round(bloodLoss, 0);

        string BP = Bp(cond.Key);
        string pulse = Pulse(cond.Key).ToString();
        string resp = Resp(cond.Key).ToString();
        string capRef = CapRef(cond.Key);
        string Eyes = Eye(cond.Key);

        // The three switches turn each descriptive state into its position on the scale, with 1
        // for the worst; the state tables only produce strings that match one of the cases.
        switch (Eyes)
        {
            case "No eye opening":
                Eyes = "1";
                break;
            case "Eye opening to pain":
                Eyes = "2";
                break;
            case "Eye opening to verbal command":
                Eyes = "3";
                break;
            case "Eyes open spontaneously":
                Eyes = "4";
                break;
        };

        string Verb = Verbal(cond.Key);

        switch (Verb)
        {
            case "No verbal response":
                Verb = "1";
                break;
            case "Incomprehensible sounds":
                Verb = "2";
                break;
            case "Inappropriate words":
                Verb = "3";
                break;
            case "Confused":
                Verb = "4";
                break;
            case "Oriented":
                Verb = "5";
                break;
        };

        string Mot = Motor(cond.Key);

        switch (Mot)
        {
            case "No motor response":
                Mot = "1";
                break;
            case "Extension to pain":
                Mot = "2";
                break;
            case "Flexion to pain":
                Mot = "3";
                break;
            case "Withdrawal from pain":
                Mot = "4";
                break;
            case "Localising pain":
                Mot = "5";
                break;
            case "Obeys commands":
                Mot = "6";
                break;
        };


        string pulsePres = PulsePres(cond.Key);

        return new string[] 
        {BP, pulse, resp, capRef, Eyes, Verb, Mot, pulsePres};
    }

    /// <summary>
    /// Takes the lost fraction, not a volume, and tests in order. No loss is WHITE, and 0.40 or
    /// more is BLACK. Below that, GREEN needs a Normal radial pulse (under 0.15), a motor response
    /// of Obeys commands and no posture cap; one of the two signs missing or any posture cap gives
    /// YELLOW, and both missing gives RED. Example: 0.20 gives a Decreased pulse with Obeys
    /// commands, so YELLOW.
    /// </summary>
    public string Triage(double bloodLoss)
    {
        string level = "";
        string pp = PulsePres(bloodLoss);
        string m = Motor(bloodLoss);
        int a = Min("Anim");

        if (bloodLoss <= 0)
        {
            level = "WHITE";
        }
        else if(bloodLoss >= .40)
        {
            level = "BLACK";
        }
        else if(pp == "Normal" && m == "Obeys commands" && a==3 && bloodLoss < .40)
        {
            level = "GREEN";
        }
        else if(((pp == "Normal" && m != "Obeys commands") 
            || (pp != "Normal" && m == "Obeys commands") || a<3) && bloodLoss < .40)
        {
            level = "YELLOW";
        }
        else if(pp != "Normal" && m != "Obeys commands" && bloodLoss < .40)
        {
            level = "RED";
        }

        return level;
    }

    #region Conditions

    /// <summary>
    /// Scans thresholds from worst to best and takes the first one the fraction exceeds, so a
    /// higher index means a better response; a fraction at or below 0 keeps index 5. The result is
    /// then lowered to the cap from Min("Motor"), which is at least 1, so the index stays in range.
    /// Example: 0.38 exceeds 0.35 and gives Flexion to pain; with a MaxMotor of 2 recorded it
    /// becomes Extension to pain.
    /// </summary>
    string Motor(double percent)
    {
        double[] thresh = { .42, .40, .35, .30, .20, 0 };
        string[] state = { "No motor response", "Extension to pain", "Flexion to pain",
            "Withdrawal from pain", "Localising pain", "Obeys commands" };

        int index = 5;

        for (int i = 0; i < thresh.Length; i++)
        {
            if (percent > thresh[i])
            {
                index = i;
                break;
            }
        }

        int m = Min("Motor");

        if(m<(index + 1))
            index = m-1;

        return state[index];
    }

    /// <summary>
    /// Same first-exceeded scan as Motor with four bands: 0.32 exceeds 0.30 and gives Eye opening
    /// to pain, before the Eye cap is applied.
    /// </summary>
    string Eye(double percent)
    {
        double[] thresh = { .35, .30, .20, 0 };
        string[] state = { "No eye opening", "Eye opening to pain", 
            "Eye opening to verbal command", "Eyes open spontaneously" };

        int index = 3;

        for (int i = 0; i < thresh.Length; i++)
        {
            if (percent > thresh[i])
            {
                index = i;
                break;
            }
        }

        int e = Min("Eye");

        if (e < (index + 1))
            index = e-1;

        return state[index];
    }

    /// <summary>
    /// Same scan with five bands: 0.17 first exceeds 0.15 and gives Confused, and then the Verb cap
    /// may lower it.
    /// </summary>
    string Verbal(double percent)
    {
        double[] thresh = { .35, .30, .20, .15, 0 };
        string[] state = { "No verbal response", "Incomprehensible sounds", "Inappropriate words",
        "Confused", "Oriented" };

        int index = 4;

        for (int i = 0; i < thresh.Length; i++)
        {
            if (percent > thresh[i])
            {
                index = i;
                break;
            }
        }

        int v = Min("Verb");

        if (v < (index + 1))
            index = v-1;

        return state[index];
    }


    /// <summary>
    /// Maps the fraction to a posture level and lowers it to maxAnim: 3 Walking below 0.15, 2
    /// Sitting from 0.15 to 0.30 inclusive, 1 Supine above 0.30. Min("Anim") supplies values from 1
    /// to 3, so the default branch only runs for a maxAnim below 1.
    /// </summary>
    string Animation(double percent, int maxAnim)
    {
        string state = "";
        int index = 3;

        if (percent < .15)
        {
            index = 3;
        }
        else if (percent >= .15 && percent <= .30)
        {
            index = 2;
        }
        else if(percent > .30)
        {
            index = 1;
        }
        else
        {
            Console.WriteLine("Error: Medmath.Animation() Default Case thrown");
        }

        if (maxAnim < index)
            index = maxAnim;

        switch (index)
        {
            case 3:
                state = "Walking";
                break;
            case 2:
                state = "Sitting";
                break;
            case 1:
                state = "Supine"; 
                break;
            default:
                Console.WriteLine("Error: Medmath.Animation() Default Case thrown");
                state = "Supine";
                break;
        }

        return state;
    }

    /// <summary>
    ///  Goes thought current events and returns the lowest or minimal value for its 
    ///  condition counterpart
    /// </summary>
    int Min(string ele)
    {
        // Starts each scale at its best level (3, 5, 4, 6) and lowers it to the smallest positive
        // cap any event carries; zero or negative caps mean no limit. Example: MaxVerb values 0
        // and 3 give 3. An unrecognised name returns 0.
        int min = 0;

        switch (ele)
        {
            case "Anim":
                min = 3;

                foreach (Edata e in Events)
                {
                    if (e.MaxAnim > 0 && e.MaxAnim < min)
                    {
                        min = e.MaxAnim;
                    }
                }
                break;
            case "Verb":
                min = 5;

                foreach (Edata e in Events)
                {
                    if (e.MaxVerb > 0 && e.MaxVerb < min)
                    {
                        min = e.MaxVerb;
                    }
                }
                break;
            case "Eye":
                min = 4;

                foreach (Edata e in Events)
                {
                    if (e.MaxEye > 0 && e.MaxEye < min)
                    {
                        min = e.MaxEye;
                    }
                }
                break;
            case "Motor":
                min = 6;

                foreach (Edata e in Events)
                {
                    if (e.MaxMotor > 0 && e.MaxMotor < min)
                    {
                        min = e.MaxMotor;
                    }
                }
                break;
        }


        return min;
    }

    #endregion
    /// <summary>
    /// Estimates blood volume as 70 per kilogram of body weight.
    /// </summary>
    double TotalVol(double weightKg)
    {
        return weightKg * 70; 
    }

    /// <summary>
    /// Returns a fraction, not a percentage: 1400 of 5600 gives 0.25. A zero volume yields infinity
    /// or NaN from double division rather than an error.
    /// </summary>
    double PercentLoss(double totalVol, double bloodLoss)
    {
        return bloodLoss / totalVol;
    }

    /// <summary>
    /// Computes a loss from an event list without reading or changing the stored state. Each
    /// segment runs from one event's time to the next event's time, or to now for the last event,
    /// and is charged only at the summed rate of the region named by the event that starts it.
    /// </summary>
    double BloodLoss(List<Edata> e)
    {
        List<Blood> rates = new List<Blood>();

        double mLost = 0;
        int eCount = e.Count;

        for (int i = 0; i < eCount; i++)
        {
            int index = rates.FindIndex(element => element.Region == e[i].BodyReg);

            if (index == -1)
            {
                rates.Add(new Blood
                {
                    Region = e[i].BodyReg,
                    Rate = e[i].Rate,
                    Eff = e[i].Eff
                });

                index = rates.FindIndex(element => element.Region == e[i].BodyReg);
            }

            rates[index].Rate += e[i].Rate;
            rates[index].Eff += e[i].Eff;

            DateTime t = new DateTime();

            if(i+1 == eCount)
            {
                t = DateTime.Now;
            }
            else
            {
                t = DateTime.Parse(e[i + 1].Dt.ToString());
            }

            TimeSpan delta = t - DateTime.Parse(e[i].Dt.ToString());
            double mins = delta.TotalMinutes;
            mLost += rates[index].Rate * (1 - rates[index].Eff) * mins;
        }

        return mLost;
    }

    /// <summary>
    /// Running per-region sums. Eff is clamped to at most 1, so Rate * (1 - Eff) cannot drop below
    /// zero through excess efficiency; values below 0 are stored as given.
    /// </summary>
    class Blood
    {
        private double _eff;

        public int Region { get; set; }   
        public double Rate { get; set; }
        public double Eff {
            get
            {
                return _eff;
            }
            set
            {
                if (value > 1.0)
                {
                    _eff = 1.0;
                }
                else
                {
                    _eff = value;
                }
            }
        }
    }

    /// <summary>
    /// One timed event. Type separates kinds such as "Treat", BodyReg keys the region, and Rate and
    /// Eff feed the bleed sums. The four Max fields are caps read by Min, with 0 meaning none. ID
    /// is set only by AddEvent.
    /// </summary>
    class Edata
    {
        
        public string Type { get; set; }
        public int BodyReg { get; set; }
        public DateTime Dt { get; set; }
        public string Desc { get; set; }
        public double Rate { get; set; }
        public double Eff { get; set; }
        public int MaxAnim { get; set; }
        public int MaxVerb { get; set; }
        public int MaxEye { get; set; }
        public int MaxMotor { get; set; }
        public int ID { get; set; }
    }

    #region Vitals Formulas

    /// <summary>
    /// Piecewise in the lost fraction: 78 at no loss, then a linear rise up to 0.4 (0.2 gives 109
    /// after truncation), then a cubic between 0.4 and 0.45. Any result under 15, any fraction
    /// above 0.45 and a fraction of exactly 0.45 give 0.
    /// </summary>
    int Pulse(double percent)
    {
        int p = 0;

        if (percent <= 0)
        {
            p = 78;
        }
        if (percent > (0) && percent <= (.4))
        {
            p = (int)((151.56 * percent) + 79.293);
        }
        if (percent > (.4) && percent < (.45))
        {
            p = (int)((-2166666.667 * Math.Pow(percent, 3)) + (2841666.667 * Math.Pow(percent, 2)) - (1242800 * percent) + 181260);
        }
        if (percent > (.45) || p < 15)
        {
            p = 0;
        }

        return p;
    }

    /// <summary>
    /// Uses the same bands as Pulse: 12 at no loss and linear up to 0.4 (0.2 gives 25). An
    /// exponential decline follows until 0.45, and the result is 0 from there on, since exactly
    /// 0.45 matches no band.
    /// </summary>
    int Resp(double percent)
    {
        int r = 0;

        if (percent <= 0)
        {
            r = 12;
        }
        if (percent > (0) && percent <= (.4))
        {
            r = (int)((64.218 * percent) + 12.354);
        }
        if (percent > (.4) && percent < (.45))
        {
            r = (int)(Math.Pow(2.718281828, (-296.5678342 * (percent + .007)) + 124.3599711));
        }
        if (percent > (.45))
        {
            r = 0;
        }

        return r;
    }

    /// <summary>
    /// Systolic comes from a quadratic in the fraction plus up to 10 of random jitter. Below 0.15,
    /// an extra term of jitter plus infoAge fades linearly to nothing as the fraction nears 0.15;
    /// from 0.15 to 0.4 the jitter is offset by 10. Diastolic is 0.55 of systolic.
    /// </summary>
    string Bp(double percent)
    {
        double sys = 0;
        double dia = 0;

        if (percent <= 0)
        {
            percent = 0;

        }
        if (percent >= 0 && percent < .15)
        {
            // Needs a SimplePatient component on this GameObject whenever the fraction is below
            // 0.15, since GetComponent is dereferenced directly.
            sys = ((UnityEngine.Random.value * 10 + gameObject.GetComponent<SimplePatient>().infoAge) * (1 - ((percent * 1) / (.15)))) + ((-417.32 * Math.Pow(percent, 2)) + (35.039 * percent) + 100.98);
        }

        if (percent >= .15 && percent <= (.4))
        {
            sys = (((UnityEngine.Random.value * 10) + ((-417.32 * Math.Pow(percent, 2)) + (35.039 * percent) + 100.98)) - 10);
        }

        if (percent > (.4) && percent < (.45))
        {
            sys = ((UnityEngine.Random.value * 10) + ((-973.68 * percent) + 435.53) - 10);
        }

        if (percent > .45)
        {
            sys = 0;
        }

        dia = (sys * .55);

        dia = Math.Round(dia, 0);
        sys = Math.Round(sys, 0);

        string output = "";

        // Example: at 0.3 the quadratic is about 73.9, so systolic lands between about 64 and 74
        // and diastolic below 50, giving a reading such as 68/P. Systolic under 60, including the
        // 0 used from 0.45 up, shows --/--.
        if (sys < 60)
        {
            output = "--/--";
        }
        else if (dia < 50)
        {
            output = sys.ToString() + "/P"; 
        }
        else
        {
            output = sys.ToString() + "/" + dia.ToString();
        }

        return output;
    }

    string CapRef(double percent)
    {
        //Two sec = 0 -15%
        //Delayed = 15-30%
        //None >30%

        string state = "";

        // Both 0.15 and 0.30 fall in the middle band, and negative fractions count as Normal.
        if (percent < .15)
        {
            state = "Normal";
        }
        else if (percent >= .15 && percent <= .30)
        {
            state = "Delayed";
        }
        else if (percent > .30)
        {
            state = "None";
        }
        else
        {
            Console.WriteLine("Error: Medmath.CapRef() Default Case thrown");
        }

        return state;
    }

    /// <summary>
    /// Uses the same 0.15 and 0.30 boundaries as CapRef; Triage treats only Normal as a present
    /// pulse.
    /// </summary>
    string PulsePres(double percent)
    {
        string state = "";

        if (percent < .15)
        {
            state = "Normal";
        }
        else if (percent >= .15 && percent <= .30)
        {
            state = "Decreased";
        }
        else if (percent > .30)
        {
            state = "Absent"; 
        }
        else
        {
            Console.WriteLine("Error: Medmath.PulsePres() Default Case thrown");
        }

        return state;
    }
    #endregion
}
