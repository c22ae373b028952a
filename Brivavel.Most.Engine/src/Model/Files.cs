/*
 * A set of unique transaction paths, filled and emptied from Transaction objects.
 */
using System.Collections.Generic;

namespace Brivavel.Most.Engine.Model
{
  public class Files : HashSet<string>
  {
    /// <summary>
    /// Returns false for a null transaction or a path already present. Remove likewise returns
    /// false when the path was absent.
    /// </summary>
    public bool Add(Transaction transaction)
    {
      bool flag = transaction != null;
      if (flag)
      {
        flag = base.Add(transaction.Path);
      }
      return flag;
    }

    public bool Remove(Transaction transaction)
    {
      bool flag = transaction != null;
      if (flag)
      {
        flag = base.Remove(transaction.Path);
      }
      return flag;
    }
  }
}
