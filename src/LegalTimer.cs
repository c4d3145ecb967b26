/*
 * Shows one of two things on the attached TextMesh. Normally it is a countdown to EventTime,
 * refreshed each physics step; when elipses is set, it is the word "Immigrating" with one to three
 * cycling dots.
 */
using UnityEngine;

public class LegalTimer : MonoBehaviour {
    TextMesh tm;
    System.DateTime EventTime;
    System.TimeSpan Duration;

    public bool elipses;

    // Use this for initialization
    void Start()
    {
        tm = this.GetComponent<TextMesh>();

        EventTime = new System.DateTime(2030, 6, 16);
        Duration = new System.TimeSpan(5000, 0, 0, 0);

        if (elipses) { StartCoroutine("Elipses"); }
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (!elipses)
        {
            Duration = EventTime.Subtract(System.DateTime.Now);
            tm.text = MyToString(Duration);
        }
    }

    System.Collections.IEnumerator Elipses()
    {
        float timeElapsed = 0;
        string dots = ".";
        while (true) { 
            timeElapsed += Time.deltaTime;
            // Adds a dot every half second and goes back to one dot when a fourth would appear, so
            // the text cycles through one, two and three dots.
            if (timeElapsed > .5f) { 
                dots += ".";
                timeElapsed = 0;

                if (dots == "....")
                {
                    dots = ".";
                }
            }
            tm.text = "Immigrating" + dots;
            yield return null;
        }
    }

    public string MyToString(System.TimeSpan aTime)
    {
        int years, months, days;
        // Rebuilds a calendar span from whole days only, so months and years follow real month
        // lengths; hours, minutes and seconds come straight from the TimeSpan.
        TimeSpanToDate(EventTime.AddDays(-aTime.Days), EventTime, out years, out months, out days);
        return years.ToString() + " Years, " + months.ToString() + " Months, " + days.ToString() + " Days, \n"
             + aTime.Hours.ToString() + " Hours, " + aTime.Minutes.ToString() + " Minutes, " + aTime.Seconds.ToString() + " Seconds";
    }

    public void TimeSpanToDate(System.DateTime d1, System.DateTime d2, out int years, out int months, out int days)
    {
        if (d1 < d2) // switch them so later date later form 
        {
            System.DateTime temp = d2;
            d2 = d1;
            d1 = temp;
        }
        months = 12 * (d1.Year - d2.Year) + (d1.Month - d2.Month);
        // Borrows a month when the later day of month is smaller: from day 30 of a 31-day month to
        // day 5 two months on, months goes from 2 to 1 and days is 31 - 30 + 5 = 6.
        if (d1.Day < d2.Day)
        {
            months--;

            days = System.DateTime.DaysInMonth(d2.Year, d2.Month) - d2.Day + d1.Day;
        }
        else
        {
            days = d1.Day - d2.Day;
        }
        years = months / 12;
        months -= years * 12;
    }

}
