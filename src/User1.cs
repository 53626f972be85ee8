/*
 * Plain data class holding a name, an age and an integer list.
 */
using System.Collections.Generic;

class User1
{
    public string name;
    public int age;

   public List<int> arrays;
}
