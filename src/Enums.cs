/// <summary>
/// Value sets for purchase and download results, time of day, weather and horn state.
/// </summary>
public enum PurchaseState { purchased, restored, declined }

public enum CheckResult { downloaded, not_downloaded }

public enum category { }

public enum Timings { morning = 1, noon, afternoon, evening, night }

public enum Weather { clear = 1, overcast, fog, rain, storm }

public enum Horn { Off, On }
