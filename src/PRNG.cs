/*
 * A seeded pseudo-random generator whose state is sixteen 64-bit words and a rotating index. The
 * seed fills the words through shift-xor rounds and a multiply, and each draw advances one word.
 * Float, Range and value all draw through Next, so the output depends only on the seed and the
 * number of draws, and Reset or the seed setter rewinds the sequence. Log helpers read and write
 * per-name text files in a PRNG-logs folder next to the data path, and the trace helpers format
 * stack traces so they can be compared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class PRNG {
  string path {
    get { return Application.dataPath + "/../PRNG-logs/" + name + ".txt"; }
  }
  public string name;
  StreamWriter sw;
  List<string> logLines = new List<string>();
  List<string> lastLogLines = new List<string>();
  void LoadLog() {
    lastLogLines.Clear();
    if (!File.Exists(path))
      return;
    lastLogLines = new List<string>(File.ReadAllLines(path));
  }
  public void SaveLog() {
    if (!Directory.Exists(Application.dataPath + "/../PRNG-logs/"))
      Directory.CreateDirectory(Application.dataPath + "/../PRNG-logs/");
    // Deleting the existing file first means each save holds only the current logLines.
    if (File.Exists(path))
      File.Delete(path);
    File.WriteAllLines(path, logLines.ToArray());
  }

  public PRNG(bool log) {
    InitLog(log);
  }

  public PRNG(bool log, ulong seed, string name) {
    this.name = name;
    InitLog(log);
    InitWithSeed(seed);
  }

  public PRNG(bool log, String seed) {
    InitLog(log);
    // String seeds go through GetHashCode, and a negative hash is sign-extended when cast to
    // ulong.
    InitWithSeed((ulong)seed.GetHashCode());
  }

  public ulong seed {
    set { InitWithSeed(value); }
  }

  public float value { get { return Float(1); } }

  ~PRNG() {
    if (sw != null)
      sw.Close();
  }

  /// <summary>
  /// With no argument, the generator restarts from the seed last given to InitWithSeed.
  /// </summary>
  public void Reset(ulong? withSeed = null) {
    InitWithSeed(withSeed == null ? _seed : withSeed.Value);
  }

  // Init

  void InitLog(bool log) {
    if (log) {
    }
  }

  void InitWithSeed(ulong seed) {
    calls = 0;
    // A zero seed becomes 4, so seeds 0 and 4 produce the same sequence.
    if (seed == 0)
      seed = 4;
    _seed = seed;
    // Each word is the running seed after three more shift-xor steps, multiplied by a constant; p
    // is then reset so the first draw starts at word 0.
    for(int i = 0; i < s.Length; ++i) {
      seed ^= seed >> 12; // a
      seed ^= seed << 25; // b
      seed ^= seed >> 27; // c
      s[i] = seed * 2685821657736338717L;
    }
    p = 0;
  }

  int calls = 0;

  string ShortTrace() {
    // Obtain a log entry, read it.
    string _logEntry = Environment.StackTrace;
    string[] _logEntryLines = _logEntry.Split('\n');

    List<string> _trace = new List<string> {"[" + (calls++) + "]"};
    for(int i = 0; i < _logEntryLines.Length; ++i) {
      var _traceLine = ShortTraceLine(_logEntryLines[i]);
      // Exclude some calls
      if (_traceLine.Contains("PRNG") ||
        _traceLine.Contains("Deterministic") ||
        _traceLine.Contains("StackTrace") ||
        _traceLine.Contains("ShortTrace"))
        continue;
      _trace.Add(_traceLine);
    }
    return String.Join("\t", _trace.ToArray());
  }

  static string ShortTraceLine(string line) {
    int idx = line.IndexOf("(");
    // Drops the first six characters and everything from the first '(', so "   at Foo.Bar (x)"
    // becomes "Foo.Bar ".
    return line.Substring(6, idx > 0 ? idx - 6 : line.Length - 6);
  }

  static string LinesUntilDifferent(string traceA, string traceB) {
    string[] lineA = traceA.Split('\t');
    string[] lineB = traceB.Split('\t');
    StringBuilder b1 = new StringBuilder("Current trace:");
    StringBuilder b2 = new StringBuilder("Logged trace:");
    // Only the first count tab-separated entries are compared, and entries that differ are marked
    // with "=>".
    int count = Mathf.Min(lineA.Length, lineB.Length);
    for(int i = 0; i < count; ++i) {
      if (lineA[i] != lineB[i]) {
        b1.Append("\n => " + lineA[i]);
        b2.Append("\n => " + lineB[i]);
      } else {
        b1.Append("\n       " + lineA[i]);
        b2.Append("\n       " + lineB[i]);
      }
    }
    return b1 + "\n" + b2;
  }

  public static int GetFirstDiffIndex(string str1, string str2)
  {
    if (str1 == null || str2 == null)
      return -1;
    int len = Math.Min(str1.Length, str2.Length);
    for(int i = 0; i < len; ++i)
    {
      if (str1[i] != str2[i])
        return i;
    }
    return -1;
  }

  ulong Next() {
    ulong q = s[p];
    ulong r = s[p=(p+1)%16];
    r  ^= r << 31;
    r  ^= r >> 11;
    q  ^= q >> 30;
    // The current word is mixed into the next word, the result is stored back in that slot, and it
    // is returned times a constant; p wraps at 16.
    ulong val = (s[p] = q ^ r) * 1181783497276652981L;
    return val;
  }

  public float Float(float maxValue) {
    // Dividing by ulong.MaxValue scales the draw into 0..1 before it is multiplied by maxValue.
    float val = (float) Next() / ulong.MaxValue;

    val = val * maxValue;
    return val;
  }

  public float Range(float minValue, float maxValue) {
    float range = maxValue - minValue;
    float nextFloat = Float(range)  + minValue;

    return nextFloat;
  }

  public int Range(int minValue, int maxValue) {
    float range = maxValue - minValue;
    // Range(0, 5) truncates Float(5), for example 4.7 to 4, and the clamp keeps results within
    // 0..4, so maxValue is exclusive.
    int valInt = Mathf.Clamp( (int) Float(range) + minValue,
      minValue, maxValue - 1);

    return valInt;
  }

  ulong[] s = new ulong[16];
  int p;
  ulong _seed;
}
