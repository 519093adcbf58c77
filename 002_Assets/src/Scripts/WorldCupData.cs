// One world cup round ("integrated_<n>"): its spot kind and progress.
public class WorldCupData
{
    public string spotType;
    /// <summary>
    /// Drives the result panel's clear mark.
    /// </summary>
    public bool clear;
    public bool ready;
}
