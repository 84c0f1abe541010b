namespace Drarevia.Utils
{
  /// <summary>
  /// 가중치 확률로 인덱스를 뽑는다.
  /// </summary>
  public static class RandomChance
  {
    /// <summary>
    /// weights[i]의 비율로 i를 뽑는다. count가 0 이하거나 배열보다 길면 배열 전체에서 뽑는다.
    /// </summary>
    public static int Choose(float[] weights, int count)
    {
      if (count <= 0 || count > weights.Length)
      {
        count = weights.Length;
      }

      float total = 0f;
      for (int i = 0; i < count; i++)
      {
        total += weights[i];
      }

      float r = UnityEngine.Random.value * total;
      int last = 0;
      for (int i = 0; i < count; i++)
      {
        if (weights[i] <= 0f)
          continue;

        last = i;
        if (r < weights[i])
          return i;
        r -= weights[i];
      }
      return last;
    }
  }
}
