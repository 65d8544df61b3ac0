/*
 * Finds every relative of one starting person by walking the database's marriage, parent and child
 * records, and turns one stored relative into readable text. Calculate runs the walks in a fixed
 * order: spouses, in-laws and step kin, then descendants, ancestors, cousins from each blood entry
 * found so far, and finally half siblings. Every walk funnels into AddRelation, which keeps at
 * most one entry per person, prefers the closer one and reports progress. The walks share static
 * collections, so two overlapping runs would mix their state, and those collections hold data only
 * between the start of Calculate and its cleanup. GetRelationship reads the stored results back
 * from the database and chooses text by the distance pair, handing the entry to a per-language
 * builder when the looked-up text starts with a language prefix.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

namespace Families.Data {

  /// <summary>
  /// One relative of the start person as found by Calculate; the walks create instances through
  /// NewRelation, and the database later serves them back for GetRelationship.
  /// </summary>
  [Serializable]
  public class Relationship {

    /// <summary>
    /// Stored as int; Half is treated specially by AddRelation, because a Half entry never replaces
    /// an existing one.
    /// </summary>
    public enum Kind : int {
      Self, Blood, Spouse, SpouseHalf, InLaw, Step, Half
    }

    /// <summary>
    /// Person id of the relative and also its key in the relationships dictionary, so a person gets
    /// at most one entry per calculation.
    /// </summary>
    public int IDIR { get; set; }
    public Kind RelKind { get; set; }
    /// <summary>
    /// Generations down from the shared ancestor to the relative: ancestors have 0 and each step in
    /// GetDescendants adds one, so a grandchild of the start is 2 with D2 0.
    /// </summary>
    public int D1 { get; set; }
    /// <summary>
    /// Generations up from the start person to the shared ancestor: GetAncestors stores the
    /// generation here, so a grandparent is 0,2 and a first cousin 2,2.
    /// </summary>
    public int D2 { get; set; }
    /// <summary>
    /// For ancestors, 0 means the husband's side of the start's parents and 1 the wife's side,
    /// fixed at the first step in GetAncestors; other walks store a gender value or 0 here, and the
    /// description code reads it as a side or extra selector.
    /// </summary>
    public int Line { get; set; }
    /// <summary>
    /// Person ids joined by '/', built one step at a time by the walks; the description builders
    /// split it with empty entries removed and read ids by position, so an empty path makes Last
    /// throw, which their catch blocks turn into empty text.
    /// </summary>
    public String Path { get; set; }

    public Relationship() {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Relationship"/> class.
    /// </summary>
    /// <param name='id'>
    /// Id.
    /// </param>
    /// <param name='kind'>
    /// Kind.
    /// </param>
    /// <param name='distance1'>
    /// Distance1.
    /// </param>
    /// <param name='distance2'>
    /// Distance2.
    /// </param>
    /// <param name='line'>
    /// Line.
    /// </param>
    /// <param name='path'>
    /// Path.
    /// </param>
    public Relationship(int id, Kind kind, int distance1, int distance2, int line, string path) {
      // Values are stored as given; the byte truncation of the distances happens in NewRelation,
      // not here.
      IDIR = id;
      RelKind = kind;
      D1 = distance1;
      D2 = distance2;
      Line = line;
      Path = path;
    }

    /// <summary>
    /// While true, each accepted id is appended to relationIds; Calculate switches it off before
    /// looping over relationIds, because AddRelation calls made from that loop would otherwise
    /// change the list during enumeration, and List&lt;T&gt; throws InvalidOperationException when
    /// that happens.
    /// </summary>
    static bool updateRelationIds;
    /// <summary>
    /// Count of accepted AddRelation calls in this run, replacements included; it drives the
    /// progress report on every tenth one.
    /// </summary>
    static int relationCount;
    /// <summary>
    /// Copied from the settings at the start of Calculate; GetDescendants and GetCousins compare it
    /// with min(D1,D2)-1 and |D1-D2| before adding or recursing.
    /// </summary>
    static int maxCousinDistance;
    /// <summary>
    /// Working result keyed by person id; AddRelation is its only writer, and Calculate clears it
    /// on entry and again after writing or failing.
    /// </summary>
    static Dictionary<int, Relationship> relationships = new Dictionary<int, Relationship>();
    /// <summary>
    /// Ids on the current recursion path of GetAncestors or GetDescendants; a person already on it
    /// is skipped so looping records cannot recurse forever, and Calculate clears it between walks
    /// so one walk's leftovers cannot block the next.
    /// </summary>
    static Stack<int> idStack = new Stack<int>();
    static Stack<int> gotDescendants = new Stack<int>();
    /// <summary>
    /// Ids in the order they were accepted during the early walks; the cousin pass iterates it to
    /// start a search from every blood entry found up to that point.
    /// </summary>
    static List<int> relationIds = new List<int>();
    /// <summary>
    /// Flag to indicate the calculations should be cancelled
    /// </summary>
    public static bool Cancelled = false;

    /// <summary>
    /// Returns a string that represents this relationship
    /// </summary>
    /// <returns>string representation of this relationship</returns>
    public override string ToString() {
      return $"[Relationship: IDIR={ IDIR }, RelKind={ RelKind }, Distance1={ D1 }, Distance2={ D2 }, Line={ Line }, Path={ Path }]";
    }

    /// <summary>
    /// Start person of the running calculation; GetCousins compares against it to give only the
    /// start's own siblings a gender-based Line.
    /// </summary>
    static int startingId;
    /// <summary>
    /// Stored for AddRelation, which passes a message and the running count; a true result cancels
    /// the run.
    /// </summary>
    static RelationshipCallback progress;

    /// <summary>
    /// Calculate all the relationships to the specified fromperson
    /// </summary>
    /// <param name='startingId'>
    /// Initial id.
    /// </param>
    /// <param name='callback'>
    /// Progress callback
    /// </param>
    public static void Calculate(int startingId, RelationshipCallback callback) {
      TraceIt.Memory("Before Relationships");
      Cancelled = false;
      Relationship.startingId = startingId;
      progress = callback;
      // Every shared collection is reset here, so state left by an earlier run, including one that
      // threw, cannot leak into this one.
      idStack.Clear();
      gotDescendants.Clear();
      relationships.Clear();
      relationCount = 0;
      maxCousinDistance = AppContext.AppSettings.MaxCousinDistance;
      Exception failure = null;
      try {
        relationIds.Clear();
        // Ids are recorded only from here until the cousin pass, so that pass starts from the
        // start, spouses, in-laws, step kin, descendants and ancestors.
        updateRelationIds = true;
        Person startPerson = AppContext.DB.GetPerson(startingId);
        // The start is entered as Blood 0,0 with its own gender in Line and an empty path;
        // GetAncestors later adds it again as 0,0 with path 'id/', and because distance and degree
        // both tie, AddRelation replaces this entry with that one.
        AddRelation(NewRelation(startingId, Kind.Blood, 0, 0, startPerson.Gender, ""));
        TraceIt.WriteLine("Getting marriage relationships");
        List<Couple> marriages = AppContext.DB.GetMarriages(startPerson);
        // In each marriage the partner is whichever side is not the start; a marriage with no
        // partner recorded yields id 0 and is skipped.
        foreach (Couple marriage in marriages) {
          int spouseId = 0;
          if (startPerson.IDIR == marriage.IDIRHusb) {
            spouseId = marriage.IDIRWife;
          }
          else {
            spouseId = marriage.IDIRHusb;
          }
          if (spouseId != 0) {
            string path = startPerson.IDIR.ToString();
            // Spouses are Spouse 0,0 with the start's id as path; GetRelationshipDescription turns
            // 0,0 Spouse into the spouse text.
            AddRelation(NewRelation(spouseId, Kind.Spouse, 0, 0, 0, path));
            Person spouse = AppContext.DB.GetPerson(spouseId);
            // get parents-in-law
            GetInlaws(spouse);
            // Step children come from the spouse's other marriages, so both the start and the
            // spouse are needed to tell which marriages to skip.
            GetStepChildren(startPerson, spouse);
          }
        }
        // A distance2 of 1 makes GetStepParents record the other partners of the start's parents
        // as Step 0,1.
        GetStepParents(startPerson, 0, 1, startPerson.IDIR.ToString());

        TraceIt.WriteLine("Getting descendants");
        idStack.Clear();
        // Descendants are Blood from D1 0, D2 0; the line argument is the start's gender with its
        // lowest bit flipped, but GetDescendants only forwards it through its recursion and stores
        // 0 in each child's entry.
        GetDescendants(AppContext.DB.GetPerson(startingId), Kind.Blood, 0, 0, 1 ^ startPerson.Gender, "");

        TraceIt.WriteLine("Getting ancestors");
        idStack.Clear();
        // Ancestors start at generation 0 with the start itself; idStack was just cleared, so no
        // id left from the descendant walk can block an ancestor.
        GetAncestors(startingId, 0, 0, "");

        TraceIt.WriteLine("Getting cousins");
        idStack.Clear();
        // Recording is switched off before the loop below, so entries that GetCousins adds are not
        // themselves used as cousin starting points.
        updateRelationIds = false;
        foreach (int key in relationIds) {
          // The lookup returns the current entry, which may be a later replacement of the one
          // first recorded, and only entries that are still Blood start a cousin search.
          Relationship relation = relationships[key];
          if (relation.RelKind == Kind.Blood) {
            GetCousins(relation);
          }
        }

        // Half siblings of the start were already tried from GetAncestors at generation 0 with a
        // path; this pass uses an empty path, and AddRelation rejects any Half entry for a person
        // already present, so only persons not yet present are added.
        GetHalfRelations(AppContext.DB.GetPerson(startingId), 1, 1, "");

        TraceIt.WriteLine("Writing relationships to database");
        // Reached only when every walk has finished without a cancel or an error, so a partial
        // result never reaches the database.
        AppContext.DB.WriteRelationships(relationships, startingId);
      }
      catch (Exception e) {
        // A cancel ends here and writes nothing; any other failure reaches the caller once the
        // working state is cleared.
        if (e.Message != "Cancelled") {
          failure = e;
        }
      }
      // Cleanup runs after success and after a caught failure alike, since the catch takes every
      // exception first; the saved failure is then rethrown, while a cancel simply returns.
      idStack.Clear();
      relationIds.Clear();
      gotDescendants.Clear();
      relationships.Clear();
      TraceIt.Memory("After Relationships");
      if (failure != null) {
        throw failure;
      }
    }

    /// <summary>
    /// Gets the relationship description for the specified IDIR
    /// </summary>
    /// <param name='idir'>
    /// Idir.
    /// </param>
    public static string GetRelationship(int idir) {
      // Reads results from the database's dictionary, not from the working dictionary, which is
      // empty once Calculate returns; an id with no entry gives an empty string.
      if (AppContext.DB.RelationshipDictionary.ContainsKey(idir)) {
        return GetRelationshipDescription(AppContext.DB.RelationshipDictionary[idir]);
      }
      return "";
    }

    /// <summary>
    /// Gets the relationship target
    /// </summary>
    /// <returns>IDIR of our reference</returns>
    public static int GetRelationshipTarget() {
      // Returns the IDIR of the entry stored under key 0, or 0 when there is none or it is null;
      // the language builders call this, and the Swedish parent chain leaves this id out.
      if (AppContext.DB.RelationshipDictionary.ContainsKey(0)) {
        Relationship rel = AppContext.DB.RelationshipDictionary[0];
        if (rel != null) {
          return rel.IDIR;
        }
      }
      return 0;
    }

    /// <summary>
    /// Create a new relation for the specified id.
    /// </summary>
    /// <returns>
    /// A new relation.
    /// </returns>
    /// <param name='id'>
    /// person's id
    /// </param>
    /// <param name='kind'>
    /// kind
    /// </param>
    /// <param name='distance1'>
    /// distance 1
    /// </param>
    /// <param name='distance2'>
    /// distance 2
    /// </param>
    private static Relationship NewRelation(int id, Kind kind, int distance1, int distance2) {
      return NewRelation(id, kind, distance1, distance2, 0, "");
    }

    private static Relationship NewRelation(int id, Kind kind, int distance1, int distance2, int line, string path) {
      // Distances pass through a byte cast, so only 0 to 255 survive unchanged: 256 becomes 0 and
      // -1 becomes 255.
      return new Relationship(id, kind, (int)(byte)distance1, (int)(byte)distance2, line, path);
    }

    /// <summary>
    /// Adds the relation to the list of relationships, provided it is not already there
    /// </summary>
    /// <param name='relationship'>
    /// Relationship.
    /// </param>
    private static bool AddRelation(Relationship relationship) {
      // A person already present is compared with the newcomer below; a person not yet present is
      // always stored.
      if (relationships.ContainsKey(relationship.IDIR)) {
        Relationship existingRelation = relationships[relationship.IDIR];
        // A Half entry never displaces anything, so half relations only fill persons that no other
        // walk reached.
        if (relationship.RelKind == Kind.Half) {
          return false;
        }
        // The distance rules apply unless the existing entry is neither Blood nor Half while the
        // new one is Blood or Half; in that case the blood or half entry replaces the spouse, step
        // or in-law entry outright.
        if (existingRelation.RelKind == Kind.Blood || existingRelation.RelKind == Kind.Half ||
          !(relationship.RelKind == Kind.Blood || relationship.RelKind == Kind.Half)) {
          // Distance is min(D1,D2)-1 and degree is |D1-D2|. Example: an existing cousin at 2,2
          // gives 1 and 0; a new 3,2 gives 1 and 1, so the old entry's smaller degree keeps it.
          int existingDistance = Math.Min(existingRelation.D1, existingRelation.D2) - 1;
          int existingDegree = Math.Abs(existingRelation.D1 - existingRelation.D2);

          int newDistance = Math.Min(relationship.D1, relationship.D2) - 1;
          int newDegree = Math.Abs(relationship.D1 - relationship.D2);
          // The new entry is refused when either measure of the old one is smaller, even if the
          // other is larger; a tie on both replaces the old entry.
          if (existingDistance < newDistance || existingDegree < newDegree) {
            return false;
          }
        }
      }
      // A replacement overwrites by key, and while recording is on the id is appended again, so
      // relationIds can list the same id more than once.
      relationships[relationship.IDIR] = relationship;
      if (updateRelationIds) {
        relationIds.Add(relationship.IDIR);
      }
      relationCount++;
      // Progress is reported on every tenth accepted relation. A true return from the callback
      // means cancel, and the exception unwinds the whole recursion to the catch in Calculate,
      // so nothing gets written to the database.
      if (((relationCount % 10) == 0) && progress(SR.Get("CalculatingRelationships") + ": " + relationCount, relationCount)) {
        throw new Exception("Cancelled");
      }
      // True means stored; callers use it to decide whether to walk further from this person.
      return true;
    }

    /// <summary>
    /// Gets the spouse's parents as inlaws
    /// </summary>
    /// <param name='spouse'>
    /// Spouse.
    /// </param>
    private static void GetInlaws(Person spouse)
    {
      List<Couple> parents = AppContext.DB.GetParents(spouse);
      if (parents != null)
      {
        foreach (Couple parent in parents)
        {
          if (parent.IDIRHusb != 0)
          {
            AddRelation(NewRelation(AppContext.DB.GetPerson(parent.IDIRHusb).IDIR, Kind.InLaw, 0, 1));
          }
          if (parent.IDIRWife != 0)
          {
            AddRelation(NewRelation(AppContext.DB.GetPerson(parent.IDIRWife).IDIR, Kind.InLaw, 0, 1, 1, ""));
          }
        }
      }
    }

    /// <summary>
    /// Gets the step parents relationships.
    /// </summary>
    /// <param name='person'>
    /// Person. is the child
    /// </param>
    /// <param name='distance1'>
    /// Distance1.
    /// </param>
    /// <param name='distance2'>
    /// Distance2.
    /// </param>
    /// <param name='path'>
    /// Path.
    /// </param>
    private static void GetStepParents(Person person, int distance1, int distance2, string path)
    {
      // The child's id goes onto the path first, and each sub path then adds the partner on the
      // other side of the marriage, so a step parent's path ends with the child and then the blood
      // parent they married.
      path = path + person.IDIR.ToString() + "/";
      // Only a call with distance2 of 1 (the start's own parents) records Step; the calls from
      // GetAncestors pass 2 or more and record Spouse, such as a grandparent's other partner at
      // 0,2.
      Kind kind = (distance2 == 1) ? Kind.Step : Kind.Spouse;
      List<Couple> parents = AppContext.DB.GetParents(person);
      if (parents != null)
      {
        foreach (Couple parent in parents)
        {
          if (parent.IDIRHusb != 0)
          {
            Person father = AppContext.DB.GetPerson(parent.IDIRHusb);
            List<Couple> marriages = AppContext.DB.GetMarriages(father);
            foreach (Couple marriage in marriages)
            {
              // Only marriages other than the child's own parent couple are examined; in each, a
              // partner who is not the matching blood parent becomes the entry.
              if (marriage.IDMR != parent.IDMR)
              {
                if (marriage.IDIRHusb != 0 && marriage.IDIRHusb != parent.IDIRHusb)
                {
                  Person husband = AppContext.DB.GetPerson(marriage.IDIRHusb);
                  Person wife = AppContext.DB.GetPerson(marriage.IDIRWife);
                  string subPath = path + wife.IDIR.ToString() + "/";
                  // Line gets the child's gender value, and the distances are passed through
                  // unchanged for every partner found.
                  AddRelation(NewRelation(husband.IDIR, kind, distance1, distance2, person.Gender, subPath));
                }
                if (marriage.IDIRWife != 0 && marriage.IDIRWife != parent.IDIRWife)
                {
                  Person theirWife = AppContext.DB.GetPerson(marriage.IDIRWife);
                  Person theirHusband = AppContext.DB.GetPerson(marriage.IDIRHusb);
                  string subPath = path + theirHusband.IDIR.ToString() + "/";
                  AddRelation(NewRelation(theirWife.IDIR, kind, distance1, distance2, person.Gender, subPath));
                }
              }
            }
          }
          // Same steps as the husband's block, applied to the wife's other marriages.
          if (parent.IDIRWife != 0)
          {
            Person mother = AppContext.DB.GetPerson(parent.IDIRWife);
            List<Couple> marriages = AppContext.DB.GetMarriages(mother);
            foreach (Couple marriage in marriages)
            {
              if (marriage.IDMR != parent.IDMR)
              {
                if (marriage.IDIRHusb != 0 && marriage.IDIRHusb != parent.IDIRHusb)
                {
                  Person husband = AppContext.DB.GetPerson(marriage.IDIRHusb);
                  Person wife = AppContext.DB.GetPerson(marriage.IDIRWife);
                  string subPath = path + wife.IDIR.ToString() + "/";
                  AddRelation(NewRelation(husband.IDIR, kind, distance1, distance2, person.Gender, subPath));
                }
                if (marriage.IDIRWife != 0 && marriage.IDIRWife != parent.IDIRWife)
                {
                  Person theirWife = AppContext.DB.GetPerson(marriage.IDIRWife);
                  Person theirHusband = AppContext.DB.GetPerson(marriage.IDIRHusb);
                  string subPath = path + theirHusband.IDIR.ToString() + "/";
                  AddRelation(NewRelation(theirWife.IDIR, kind, distance1, distance2, person.Gender, subPath));
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets the step chidren relationships of the specified spouse
    /// </summary>
    /// <param name='person'>
    /// Person.
    /// </param>
    /// <param name='spouse'>
    /// Spouse.
    /// </param>
    private static void GetStepChildren(Person person, Person spouse) {
      // Marriages of the spouse in which the start is neither partner are the spouse's other
      // unions; their children become Step 1,0.
      List<Couple> marriages = AppContext.DB.GetMarriages(spouse);
      foreach (Couple marriage in marriages) {
        if (marriage.IDIRHusb != person.IDIR && marriage.IDIRWife != person.IDIR) {
          List<Child> childOrder;
          List<Person> children = AppContext.DB.GetChildren(marriage.IDMR, out childOrder);
          foreach (Person child in children) {
            // Descendants are walked only when the step child was accepted, and they stay Step, so
            // a step grandchild is Step 2,0; Line and path stay 0 and empty.
            if (AddRelation(NewRelation(child.IDIR, Kind.Step, 1, 0))) {
              GetDescendants(child, Kind.Step, 1, 0, 0, "");
            }
          }
        }
      }
    }

    /// <summary>
    /// Recursively gets the ancestors of the specified IDIR.
    /// </summary>
    /// <param name='id'>
    /// Id.
    /// </param>
    /// <param name='generation'>
    /// Generation.
    /// </param>
    private static void GetAncestors(int id, int generation, int line, string path) {
      // A person already on the current path means the records loop back, and returning here stops
      // the recursion; the id is popped on the way out, so a person reached through two different
      // lines is visited on each.
      if (idStack.Contains(id)) {
        return;
      }
      idStack.Push(id);
      path = path + id.ToString() + "/";
      AddRelation(NewRelation(id, Kind.Blood, 0, generation, line, path));
      Person person = AppContext.DB.GetPerson(id);
      // Half siblings of each ancestor are recorded one generation further up, so a half sibling
      // of the father comes out as Half 1,2.
      GetHalfRelations(person, 1, generation + 1, path);
      List<Couple> parents = AppContext.DB.GetParents(person);
      foreach (Couple parent in parents) {
        if (parent.IDIRHusb > 0) {
          // Line is fixed at the first step: the husband of the start's parent couple gets 0 and
          // the wife 1, and every deeper ancestor inherits the value of the child it was reached
          // from.
          GetAncestors(parent.IDIRHusb, generation + 1, (generation == 0) ? 0 : line, path);
          // Step parents of the parent just visited sit one generation above it, hence generation
          // + 2 and kind Spouse; from generation 0 that is a grandparent's other partner at 0,2.
          GetStepParents(AppContext.DB.GetPerson(parent.IDIRHusb), 0, generation + 2, path);
        }
        if (parent.IDIRWife > 0) {
          GetAncestors(parent.IDIRWife, generation + 1, (generation == 0) ? 1 : line, path);
          GetStepParents(AppContext.DB.GetPerson(parent.IDIRWife), 0, generation + 2, path);
        }
      }
      idStack.Pop();
    }

    /// <summary>
    /// Recursively gets the descendants of the specified person
    /// </summary>
    /// <param name='person'>
    /// Person.
    /// </param>
    /// <param name='kind'>
    /// Kind.
    /// </param>
    /// <param name='distance1'>
    /// Distance1.
    /// </param>
    /// <param name='distance2'>
    /// Distance2.
    /// </param>
    private static void GetDescendants(Person person, Kind kind, int distance1, int distance2, int line, string path) {
      // Guards against a person who appears among their own descendants; the id is popped at the
      // end, as in GetAncestors.
      if (idStack.Contains(person.IDIR)) {
        return;
      }
      idStack.Push(person.IDIR);
      gotDescendants.Push(person.IDIR);

      List<Couple> marriages = AppContext.DB.GetMarriages(person);
      foreach (Couple marriage in marriages) {
        List<Child> childOrder;
        List<Person> children = AppContext.DB.GetChildren(marriage.IDMR, out childOrder);
        foreach (Person child in children) {
          string subPath = path + child.IDIR.ToString() + "/";
          Relationship relation = NewRelation(child.IDIR, kind, distance1 + 1, distance2, 0, subPath);
          int existingDistance = Math.Min(relation.D1, relation.D2) - 1;
          int existingDegree = Math.Abs(relation.D1 - relation.D2);
          // Added only while both the distance and the degree stay within the limit. Example with
          // limit 3 from an ancestor at D2 4: D1 1 gives distance 0 and degree 3 and is added; D1
          // 8 gives distance 3 and degree 4 and is not.
          if (existingDistance <= maxCousinDistance && existingDegree <= maxCousinDistance) {
            if (AddRelation(relation)) {
              // Spouses are collected for every accepted blood descendant, but for a half
              // descendant only when its parent has D1 of 2 or less.
              if (kind == Kind.Blood || (kind == Kind.Half && distance1 <= 2)) {
                GetSpouseRelations(child, distance1 + 1, distance2, kind, subPath);
              }
            }
          }
          // Recursion continues even when the child was refused by AddRelation or by the degree
          // test, as long as the distance test passes; since distance is min(D1,D2)-1, once D1
          // reaches D2 it stays at D2-1, so only the end of the records stops a blood walk. A Half
          // walk recurses only from persons with D1 of 2 or less, so its deepest added entries
          // have D1 4.
          if (kind != Kind.Half || distance1 <= 2) {
            if (existingDistance <= maxCousinDistance) {
              GetDescendants(child, kind, distance1 + 1, distance2, line, subPath);
            }
          }
        }
      }
      idStack.Pop();
    }

    /// <summary>
    /// Gets the relationships of half-siblings
    /// </summary>
    /// <param name='person'>
    /// Person.
    /// </param>
    /// <param name='distance1'>
    /// Distance1.
    /// </param>
    /// <param name='distance2'>
    /// Distance2.
    /// </param>
    /// <param name='path'>
    /// Path.
    /// </param>
    private static void GetHalfRelations(Person person, int distance1, int distance2, string path) {
      // For each parent couple of the person, children of the husband's other marriages and then
      // of the wife's other marriages are taken as half siblings, stored at the given distances
      // with the person's gender value as Line.
      List<Couple> parentMarriages = AppContext.DB.GetParents(person);
      foreach (Couple parentMarriage in parentMarriages) {
        List<Couple> parentX = new List<Couple>();
        foreach (Couple marriage in AppContext.DB.GetMarriages(AppContext.DB.GetPerson(parentMarriage.IDIRHusb))) {
          if (marriage.IDMR != parentMarriage.IDMR) {
            parentX.Add(marriage);
          }
        }
        List<Person> halfSiblings = new List<Person>();
        foreach (Couple marriage in parentX) {
          List<Child> childOrder;
          List<Person> children = AppContext.DB.GetChildren(marriage.IDMR, out childOrder);
          halfSiblings.AddRange(children);
        }
        foreach (Person halfSibling in halfSiblings) {
          // The half sibling's own path ends at the shared parent; once it is accepted, the path
          // handed to its spouses ends at the half sibling instead.
          string subPath = path + parentMarriage.IDIRHusb.ToString() + "/";
          Relationship relation = NewRelation(halfSibling.IDIR, Kind.Half, distance1, distance2, person.Gender, subPath);
            // Only accepted half siblings get their spouses recorded, as SpouseHalf, except at 1,0
            // or 1,1, where GetSpouseRelations records InLaw, as for the spouse of the start's own
            // half sibling.
            if (AddRelation(relation)) {
            subPath = path + relation.IDIR.ToString() + "/";
            GetSpouseRelations(halfSibling, distance1, distance2, Kind.Half, subPath);
          }
        }
        // The list is reused for the wife's side, so it is cleared first.
        parentX.Clear();
        foreach (Couple marriage in AppContext.DB.GetMarriages(AppContext.DB.GetPerson(parentMarriage.IDIRWife))) {
          if (marriage.IDMR != parentMarriage.IDMR) {
            parentX.Add(marriage);
          }
        }
        halfSiblings.Clear();
        foreach (Couple marriage in parentX) {
          List<Child> childOrder;
          List<Person> children = AppContext.DB.GetChildren(marriage.IDMR, out childOrder);
          halfSiblings.AddRange(children);
        }
        foreach (Person halfSibling in halfSiblings) {
          string subPath = path + parentMarriage.IDIRWife.ToString() + "/";
          Relationship relation = NewRelation(halfSibling.IDIR, Kind.Half, distance1, distance2, person.Gender, subPath);
            if (AddRelation(relation)) {
            subPath = path + relation.IDIR.ToString() + "/";
            GetSpouseRelations(halfSibling, distance1, distance2, Kind.Half, subPath);
          }
        }
      }
    }

    /// <summary>
    /// Gets the half-siblings to the person
    /// </summary>
    /// <returns>
    /// A list of half-siblings
    /// </returns>
    /// <param name='person'>
    /// Person.
    /// </param>
    private static List<Person> GetHalfSiblings(Person person) {
      // Same other-marriage rule as GetHalfRelations, but it only returns the persons and records
      // nothing; GetCousins uses the result to start Half descendant walks.
      List<Couple> parentMarriages = AppContext.DB.GetParents(person);
      List<Couple> parentX = new List<Couple>();
      List<Person> halfSiblings = new List<Person>();
      foreach (Couple parentMarriage in parentMarriages) {
        foreach (Couple marriage in AppContext.DB.GetMarriages(AppContext.DB.GetPerson(parentMarriage.IDIRHusb))) {
          if (marriage.IDMR != parentMarriage.IDMR) {
            parentX.Add(marriage);
          }
        }
        foreach (Couple marriage in AppContext.DB.GetMarriages(AppContext.DB.GetPerson(parentMarriage.IDIRWife))) {
          if (marriage.IDMR != parentMarriage.IDMR) {
            parentX.Add(marriage);
          }
        }
        foreach (Couple marriage in parentX) {
          List<Child> childOrder;
          List<Person> children = AppContext.DB.GetChildren(marriage.IDMR, out childOrder);
          halfSiblings.AddRange(children);
        }
      }
      return halfSiblings;
    }

    /// <summary>
    /// Gets the relationships of cousins.
    /// </summary>
    /// <param name='relation'>
    /// Relationship.
    /// </param>
    private static void GetCousins(Relationship relation) {
      // Each person GetSiblings returns for the entry is placed with both distances one higher.
      // Example: father 0,1 gives his brother 1,2; the start 0,0 gives a sibling 1,1; a son at 1,0
      // gives another son 2,1, which AddRelation refuses because the existing 1,0 entry has the
      // smaller distance.
      List<Person> siblings = AppContext.DB.GetSiblings(relation.IDIR);
      foreach (Person sibling in siblings) {
        // The sibling's path is the entry's whole path followed by the sibling's id.
        string subPath = relation.Path + sibling.IDIR.ToString() + "/";
        Relationship newRelation = NewRelation(sibling.IDIR, Kind.Blood, relation.D1 + 1, relation.D2 + 1, relation.Line, subPath);
        int existingDistance = Math.Min(newRelation.D1, newRelation.D2) - 1;
        int existingDegree = Math.Abs(newRelation.D1 - newRelation.D2);
        // Same limits as in GetDescendants; spouses are looked up whether or not AddRelation
        // accepted the sibling.
        if (existingDistance <= maxCousinDistance && existingDegree <= maxCousinDistance) {
          AddRelation(newRelation);
          GetSpouseRelations(sibling, newRelation.D1, newRelation.D2, Kind.Blood, subPath);
        }
        if (existingDistance <= maxCousinDistance) {
          int genderOverride = 0;
          // Only the start's own siblings pass their gender value as Line into their descendant
          // walk, and since GetDescendants stores 0 in each entry, the value only travels down the
          // recursion.
          if (relation.IDIR == startingId) {
            genderOverride = sibling.Gender;
          }
          // Descent starts from the sibling's own distances, so a sibling's child is 2,1 and an
          // uncle's child at 2,2 is a first cousin.
          GetDescendants(sibling, Kind.Blood, newRelation.D1, newRelation.D2, genderOverride, subPath);
        }
      }
      // Half siblings of the entry are not stored here; only their descendants are walked, as
      // Half, starting from the distances a full sibling would have.
      List<Person> halfSiblings = GetHalfSiblings(AppContext.DB.GetPerson(relation.IDIR));
      foreach (Person halfSibling in halfSiblings) {
        string subPath = relation.Path + halfSibling.IDIR.ToString() + "/";
        Relationship newRelation = NewRelation(halfSibling.IDIR, Kind.Half, relation.D1 + 1, relation.D2 + 1, 0, subPath);
        GetDescendants(halfSibling, Kind.Half, newRelation.D1, newRelation.D2, 0, subPath);
      }
    }

    /// <summary>
    /// Records the partner of each of the person's marriages at the person's own distances, with
    /// the person's gender value as Line and the given path; a marriage with no partner is skipped.
    /// At D1 1 with D2 0 or 1, a child or a sibling of the start, the partner is InLaw; otherwise
    /// Spouse, or SpouseHalf when the caller came from a half walk.
    /// </summary>
    private static void GetSpouseRelations(Person person, int distance1, int distance2, Kind kind, string path) {
      List<Couple> marriages = AppContext.DB.GetMarriages(person);
      foreach (Couple marriage in marriages) {
        int spouseId = 0;
        if (person.IDIR == marriage.IDIRHusb) {
          spouseId = marriage.IDIRWife;
        }
        else {
          spouseId = marriage.IDIRHusb;
        }
        if (spouseId != 0) {
          // Example: a brother's wife at 1,1 becomes InLaw, while a nephew's wife at 2,1 becomes
          // Spouse.
          if (distance1 == 1 && distance2 < 2) {
            AddRelation(NewRelation(spouseId, Kind.InLaw, distance1, distance2, person.Gender, path));
          }
          else {
            AddRelation(NewRelation(spouseId, (kind == Kind.Half) ? Kind.SpouseHalf : Kind.Spouse, distance1, distance2, person.Gender, path));
          }
        }
      }
    }

    /// <summary>
    /// Gets the relationship description.
    /// </summary>
    /// <returns>
    /// The relationship description.
    /// </returns>
    /// <param name='relationship'>
    /// Relationship.
    /// </param>
    private static string GetRelationshipDescription(Relationship relationship)
    {
      // A null entry or a person missing from the database gives empty text; male is the
      // relative's own gender and selects the gendered form.
      if (relationship == null)
      {
        return "";
      }
      Person rel = AppContext.DB.GetPerson(relationship.IDIR);
      if (rel == null)
      {
        return "";
      }
      bool male = rel.Gender == Person.MALE;
      // 0,0 is either the start itself or a spouse of the start.
      if (relationship.D1 == 0 && relationship.D2 == 0)
      {
        if (relationship.RelKind == Kind.Spouse)
        {
          return SR.GetForGender("XSpouse", male);
        }
        return SR.Get("Self");
      }
      // D1 0 is a direct ancestor or a partner of one, and D2 chooses the generation; a kind
      // without a case here falls through to the empty string at the end.
      if (relationship.D1 == 0)
      {
        if (relationship.D2 == 1)
        {
          switch (relationship.RelKind)
          {
            case Kind.Blood:
              return GetStringForGender(relationship, "XParent", male);
            case Kind.Spouse:
              // The spouse-of word gets the opposite gender flag to the parent word, because the
              // parent word describes the blood parent and not the relative.
              return SR.GetForGender("XSpouseOf", !male) + " " + GetStringForGender(relationship, "XParent", male);
            case Kind.SpouseHalf:
              return "???";
            case Kind.InLaw:
              return SR.GetForGender("XParentInLaw", male);
            case Kind.Step:
              return SR.GetForGender("XStepParent", male);
            case Kind.Half:
              return "???";
          }
        }
        else if (relationship.D2 == 2)
        {
          switch (relationship.RelKind)
          {
            case Kind.Blood:
              return GetStringForGender(relationship, "XGrandparent", male);
            case Kind.Spouse:
              {
                // When the looked-up text starts with a language prefix, the whole entry goes to
                // that language's builder; otherwise the spouse-of form is built by GetSpouse. The
                // same check repeats in the branches below.
                string key = SR.GetForGender("XGrandparent", male);
                if (key.StartsWith("da"))
                {
                  return GetDanishRelationship(key, relationship, male, relationship.Line);
                }
                else if (key.StartsWith("nb"))
                {
                  return GetBokmalRelationship(key, relationship, male, relationship.Line);
                }
                else if (key.StartsWith("sv"))
                {
                  return GetSwedishRelationship(key, relationship, male, relationship.Line);
                }
                else if (key.StartsWith("fi"))
                {
                  return GetFinnishRelationship(key, relationship, male, relationship.Line);
                }
                return GetSpouse(relationship, "XGrandparent", male);
              }
          }
        }
        else if (relationship.D2 == 3)
        {
          switch (relationship.RelKind)
          {
            case Kind.Blood:
              return GetStringForGender(relationship, "XGreatGrandparent", male);
            case Kind.Spouse:
              return GetSpouse(relationship, "XGreatGrandparent", male);
          }
        }
        else
        {
          // Every ancestor generation above the third goes through one key, and Aggrandize builds
          // the count-dependent text from it.
          string key = SR.GetForGender("XGreatGrandparentN", male);
          if (key.StartsWith("da"))
          {
            return GetDanishRelationship(key, relationship, male, relationship.Line);
          }
          else if (key.StartsWith("nb"))
          {
            return GetBokmalRelationship(key, relationship, male, relationship.Line);
          }
          else if (key.StartsWith("sv"))
          {
            return GetSwedishRelationship(key, relationship, male, relationship.Line);
          }
          else if (key.StartsWith("fi"))
          {
            return GetFinnishRelationship(key, relationship, male, relationship.Line);
          }
          return Aggrandize(relationship, "XGreatGrandparentN", male);
        }
      } else if (relationship.D2 == 0) {
        if (relationship.D1 == 1) {
          switch (relationship.RelKind) {
          case Kind.Blood:
            return GetStringForGender(relationship, "XChild", male);
              case Kind.InLaw:
              return SR.GetForGender("XChildInLaw", male);
            case Kind.Step:
              return SR.GetForGender("XStepChild", male);
          }
        }
        else if (relationship.D1 == 2) {
          switch (relationship.RelKind) {
          case Kind.Blood:
            return GetStringForGender(relationship, "XGrandchild", male);
          case Kind.Spouse:
            return GetSpouse(relationship, "XGrandchild", male);
          }
        }
        else if (relationship.D1 == 3) {
          switch (relationship.RelKind) {
          case Kind.Blood:
            return GetStringForGender(relationship, "XGreatGrandchild", male);
          case Kind.Spouse:
            return GetSpouse(relationship, "XGreatGrandchild", male);
          }
        }
        else {
          string key = SR.GetForGender("XGreatGrandchildN", male);
          if (key.StartsWith("da")) {
            return GetDanishRelationship(key, relationship, male, relationship.Line);
          }
          else if (key.StartsWith("nb")) {
            return GetBokmalRelationship(key, relationship, male, relationship.Line);
          }
          else if (key.StartsWith("sv")) {
            return GetSwedishRelationship(key, relationship, male, relationship.Line);
          }
          else if (key.StartsWith("fi")) {
            return GetFinnishRelationship(key, relationship, male, relationship.Line);
          }
          return Aggrandize(relationship, "XGreatGrandchildN", male);
        }
      } else if (relationship.D1 == relationship.D2) {
        if (relationship.D1 == 1) {
          switch (relationship.RelKind) {
          case Kind.Blood:
            return SR.GetForGender("XSibling", male);
          case Kind.InLaw:
            return SR.GetForGender("XSiblingInLaw", male);
          case Kind.Step:
            return SR.GetForGender("XStepSibling", male);
            case Kind.Half:
              return SR.GetForGender("XHalfSibling", male);
            }
        }
        else if (relationship.D1 == 2) {
          switch (relationship.RelKind) {
          case Kind.Blood:
            return GetStringForGender(relationship, "XCousin1", male);
          case Kind.Spouse:
            return GetSpouse(relationship, "XCousin1", male);
          case Kind.Half:
            return GetStringForGender(relationship, "XHalfCousin1", male);
            }
        }
        else if (relationship.D1 >= 3) {
          string key = SR.GetForGender("XCousinN", male);
          if (key.StartsWith("da")) {
            return GetDanishRelationship(key, relationship, male, relationship.Line);
          }
          else if (key.StartsWith("nb")) {
            return GetBokmalRelationship(key, relationship, male, relationship.Line);
          }
          else if (key.StartsWith("sv")) {
            return GetSwedishRelationship(key, relationship, male, relationship.Line);
          }
          else if (key.StartsWith("fi")) {
            return GetFinnishRelationship(key, relationship, male, relationship.Line);
          }
          return Aggrandize(relationship, "XCousinN", male);
        }
      } else {
        if (relationship.D1 == 1) {
          if (relationship.D2 == 2) {
            string description = "";
            switch (relationship.RelKind) {
            case Kind.Blood:
              description = GetStringForGender(relationship, "XPibling", male);
              break;
            case Kind.Spouse:
              description = SR.GetForGender("XPiblingSpouse", male);
              break;
            case Kind.Half:
              // The half forms pass Line as an extra argument, unlike the blood and spouse forms
              // in this branch.
              description = SR.GetForGender("XHalfPibling", male, relationship.Line);
              break;
            case Kind.SpouseHalf:
              description = SR.GetForGender("XHalfPiblingSpouse", male, relationship.Line);
              break;
            }
            // Here the kind-specific text itself is checked for a prefix, so a builder receives
            // whichever key text the switch chose.
            if (description.StartsWith("da")) {
              return GetDanishRelationship(description, relationship, male, relationship.Line);
            }
            else if (description.StartsWith("nb")) {
              return GetBokmalRelationship(description, relationship, male, relationship.Line);
            }
            else if (description.StartsWith("sv")) {
              return GetSwedishRelationship(description, relationship, male, relationship.Line);
            }
            else if (description.StartsWith("fi")) {
              return GetFinnishRelationship(description, relationship, male, relationship.Line);
            }
            return description;
          }
          else if (relationship.D2 == 3) {
            switch (relationship.RelKind) {
            case Kind.Blood:
              return GetStringForGender(relationship, "XGrandPibling", male);
            case Kind.Spouse:
              return GetSpouse(relationship, "XGrandPibling", male);
            }
          }
          else if (relationship.D2 == 4) {
            switch (relationship.RelKind) {
            case Kind.Blood:
              return GetStringForGender(relationship, "XGreatGrandPibling", male);
            case Kind.Spouse:
              return GetSpouse(relationship, "XGreatGrandPibling", male);
            }
          }
          else {
            string key = SR.GetForGender("XGreatGrandPiblingN", male);
            if (key.StartsWith("da")) {
              return GetDanishRelationship(key, relationship, male, relationship.Line);
            }
            else if (key.StartsWith("nb")) {
              return GetBokmalRelationship(key, relationship, male, relationship.Line);
            }
            else if (key.StartsWith("sv")) {
              return GetSwedishRelationship(key, relationship, male, relationship.Line);
            }
            else if (key.StartsWith("fi")) {
              return GetFinnishRelationship(key, relationship, male, relationship.Line);
            }
            return Aggrandize(relationship, "XGreatGrandPiblingN", male);
          }
        } else if (relationship.D2 == 1) {
          if (relationship.D1 == 2) {
            switch (relationship.RelKind) {
            case Kind.Blood:
              return GetStringForGender(relationship, "XNibling", male);
            case Kind.Spouse:
            case Kind.SpouseHalf:
              return GetSpouse(relationship, "XNibling", male);
            }
          }
          else if (relationship.D1 == 3) {
            switch (relationship.RelKind) {
            case Kind.Blood:
              return GetStringForGender(relationship, "XGrandNibling", male);
            case Kind.Spouse:
              return GetSpouse(relationship, "XGrandNibling", male);
            }
          }
          else if (relationship.D1 == 4) {
            switch (relationship.RelKind) {
            case Kind.Blood:
              return GetStringForGender(relationship, "XGreatGrandNibling", male);
            case Kind.Spouse:
              return GetSpouse(relationship, "XGreatGrandNibling", male);
            }
          }
          else {
            string key = SR.GetForGender("XGreatGrandNiblingN", male);
            if (key.StartsWith("da")) {
              return GetDanishRelationship(key, relationship, male, relationship.Line);
            }
            else if (key.StartsWith("nb")) {
              return GetBokmalRelationship(key, relationship, male, relationship.Line);
            }
            else if (key.StartsWith("sv")) {
              return GetSwedishRelationship(key, relationship, male, relationship.Line);
            }
            else if (key.StartsWith("fi")) {
              return GetFinnishRelationship(key, relationship, male, relationship.Line);
            }
            return Aggrandize(relationship, "XGreatGrandNiblingN", male);
          }
        }
        else {
          string key = SR.GetForGender("XCousinN", male);
          if (key.StartsWith("da")) {
            return GetDanishRelationship(key, relationship, male, relationship.Line);
          }
          else if (key.StartsWith("nb")) {
            return GetBokmalRelationship(key, relationship, male, relationship.Line);
          }
          else if (key.StartsWith("sv")) {
            return GetSwedishRelationship(key, relationship, male, relationship.Line);
          }
          else if (key.StartsWith("fi")) {
            return GetFinnishRelationship(key, relationship, male, relationship.Line);
          }
          // D1 below D2 means the relative's generation lies above the start's, as with a parent's
          // cousin at 2,3; the other key covers cases like a cousin's child at 3,2.
          if (relationship.D1 < relationship.D2) {
            return Aggrandize(relationship, "XCousinRP", male);
          }
          return Aggrandize(relationship, "XCousinRN", male);
        }
      }
      // Reached by any distance and kind pair that no case covers, such as an InLaw entry at 0,2.
      return "";
    }

    /// <summary>
    /// Creates a great-great*grand* description
    /// </summary>
    /// <param name="rel">Relationship</param>
    /// <param name="key">SR key</param>
    /// <param name="male">is male or not</param>
    /// <returns>A description</returns>
    private static string Aggrandize(Relationship rel, string key, bool male) {
      // Prefix words indexed by the computed number when the spec ends in N; an index past the end
      // throws and is caught below, giving empty text.
      string[] pres = {
        "Groot",
        "Overgroot",
        "Betovergroot",
        "Oud",
        "Oudgroot",
        "Oudovergroot",
        "Oudbetovergroot",
        "Stam",
        "Stamgroot",
        "Stamovergroot",
        "Stambetovergroot",
        "Stamoud",
        "Stamoudgroot",
        "Stamoudovergroot",
        "Stamoudbetovergroot",
        "Edel",
        "Edelgroot",
        "Edelovergroot",
        "Edelbetovergroot",
        "Edeloud",
        "Edeloudgroot",
        "Edeloudovergroot",
        "Edeloudbetovergroot",
        "Edelstam",
        "Edelstamgroot",
        "Edelstamovergroot",
        "Edelstambetovergroot",
        "Edelstamoud",
        "Edelstamoudgroot",
        "Edelstamoudovergroot",
        "Edelstamoudbetovergroot",
        "Voor",
        "Voorgroot",
        "Voorovergroot",
        "Voorbetovergroot",
        "Vooroud",
        "Vooroudgroot",
        "Vooroudovergroot",
        "Vooroudbetovergroot",
        "Voorstam",
        "Voorstamgroot",
        "Voorstamovergroot",
        "Voorstambetovergroot",
        "Voorstamoud",
        "Voorstamoudgroot",
        "Voorstamoudovergroot",
        "Voorstamoudbetovergroot",
        "Vooredel",
        "Vooredelgroot",
        "Vooredelovergroot",
        "Vooredelbetovergroot",
        "Vooredeloud",
        "Vooredeloudgroot",
        "Vooredeloudovergroot",
        "Vooredeloudbetovergroot",
        "Vooredelstam",
        "Vooredelstamgroot",
        "Vooredelstamovergroot",
        "Vooredelstambetovergroot",
        "Vooredelstamoud",
        "Vooredelstamoudgroot",
        "Vooredelstamoudovergroot",
        "Vooredelstamoudbetovergroot"
      };
      // Used when the spec ends in G: the first three entries are fixed words and the last is a
      // template that takes a count.
      string[] greats = {
        "Groß",
        "UrGroß",
        "Ur-UrGroß",
        "{0}.Ur-Groß"
      };

      StringBuilder result = new StringBuilder();
      try {
        Database db = AppContext.DB;
        TextInfo textStyle = Thread.CurrentThread.CurrentCulture.TextInfo;
        // The gender of the last person on the path picks the pattern: for a blood entry that is
        // the relative, for a spouse entry the blood relative the spouse is attached to.
        string[] array = rel.Path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        var personID = int.Parse(array.Last());
        Person person = db.GetPerson(personID);
        bool personIsMale = person.Gender != Person.FEMALE;
        string pattern = GetStringForGender(rel, key, personIsMale);
        // The text for the key is split on '/', and its third field is a comma-separated spec: the
        // first option says how to compute the main number, an optional second how to compute a
        // second one. Text with fewer than three fields throws and yields empty text.
        string[] translation = SR.Get(key).Trim().Split('/');
        string translationKey = translation[2];
        string[] options = translationKey.Split(',');
        translationKey = options[0];

        string word;
        string word2;
        // A spec starting with K is answered here from the distances alone, without the generic
        // flags below.
        if (translationKey.StartsWith("K")) {
          if (rel.D1 == 3 && rel.D2 == 2) {
            return (rel.Line == 0 ? "Fætters" : "Kusines") + " " + (male ? "søn" : "datter");
          }
          else if (rel.D1 == 2 && rel.D2 == 3) {
            return (rel.Line == 0 ? "Fars" : "Mors") + " " + (male ? "fætter" : "kusine");
          }
          else if (rel.D1 == 3 && rel.D2 == 3) {
            return (male ? "Halvfætter" : "Halvkusine");
          }
          // Each distance picks a word by level, and from 6 upward the word carries a count of the
          // distance minus 3; the pattern then receives both words.
          if (rel.D2 == 2) {
            word = "Bedste";
          }
          else if (rel.D2 == 3) {
            word = "Olde";
          }
          else if (rel.D2 == 4) {
            word = "Tipolde";
          }
          else if (rel.D2 == 5) {
            word = "Tiptipolde";
          }
          else {
            word = $"{rel.D2 - 3}x tipolde";
          }
          if (rel.D1 == 2) {
            word2 = "barne";
          }
          else if (rel.D1 == 3) {
            word2 = "olde";
          }
          else if (rel.D1 == 4) {
            word2 = "tipolde";
          }
          else if (rel.D1 == 5) {
            word2 = "tiptipolde";
          }
          else {
            word2 = $"{rel.D1 - 3}x tipolde";
          }
          return string.Format(pattern, word, word2);
        }

        // The last character of the first option is a flag; single-letter flags are stripped,
        // while SP stays in place and skips the D parsing below.
        bool plural = translationKey.EndsWith("o");
        bool greatN = translationKey.EndsWith("N");
        bool greatG = translationKey.EndsWith("G");
        bool tipRepeats = translationKey.EndsWith("K");
        bool tippRepeats = translationKey.EndsWith("B");
        bool ordinal = translationKey.EndsWith("E");
        bool specialIndiv = translationKey.EndsWith("SP");
        if (plural || greatN || greatG || tipRepeats || tippRepeats || ordinal) {
          translationKey = translationKey.Substring(0, translationKey.Length - 1);
        }
        int which = 0;
        // S means the sum of both distances; otherwise the option reads D, then 1 or 2 to choose
        // D1 or D2, then an optional minus and amount. Example: 'D2-2' with D2 5 gives which 3.
        if (translationKey == "S") {
          which = rel.D1 + rel.D2;
        }
        else if (!specialIndiv) {
          if (!options[0].StartsWith("D")) {
            // The check uses the unstripped option, so a first option that is neither S, SP nor of
            // the D form throws here and the caller gets empty text.
            throw new Exception("Invalid translation");
          }
          translationKey = translationKey.Substring(1);
          translation = translationKey.Split('-');
          which = translation[0] == "1" ? rel.D1 : rel.D2;
          if (translation.Length > 1) {
            which -= int.Parse(translation[1]);
          }
        }
        if (greatN) {
          word = pres[which];
        }
        else if (greatG) {
          // Example: which 4 uses the third fixed word, and which 5 falls to the template with 3;
          // a which below 2 gives a negative index, which throws and ends in empty text.
          if (which - 2 < greats.Length - 1) {
            word = greats[which - 2];
          }
          else {
            word = string.Format(greats.Last(), which - 2);
          }
        }
        else if (tipRepeats) {
          if (which == 1) {
            word = "Tip";
          }
          else if (which == 2) {
            word = "Tiptip";
          }
          else {
            word = $"{which}x tip";
          }
        }
        else if (tippRepeats) {
          if (which == 1) {
            word = "Tipp";
          }
          else if (which == 2) {
            word = "Tipptipp";
          }
          else {
            word = $"{which}x tipp";
          }
        }
        else if (ordinal) {
          // spansk tilfælde
          word = GetSpanishOrdinal(which, person.Gender != Person.FEMALE, false);
        }
        else if (specialIndiv) {
          // spansk special. 
          string abuelo = personIsMale ? "abuelo" : "abuela";
          string nieto = personIsMale ? "nieto" : "nieta";
          string ordSign = personIsMale ? "º" : "ª";
          StringBuilder sb = new StringBuilder();
          // Branches depend on which distance is 0 or 1 and on the generation gap; ordinals come
          // from GetSpanishOrdinal, which returns empty text from index 10 up.
          if (rel.D1 == 0) {
            // the ego is ours
            if (rel.D2 == 4) {
              sb.Append("Tarar" + abuelo);
            }
            else if (rel.D2 < 12) {
              sb.Append(textStyle.ToTitleCase(abuelo) + " " + GetSpanishOrdinal(rel.D2 - 2, personIsMale, false));
            }
            else {
              // twelve or more
              sb.Append($"{rel.D2}{ordSign} {textStyle.ToTitleCase(abuelo)}");
            }
          }
          else if (rel.D2 == 0) {
            // we're the ego
            if (rel.D1 == 4) {
              sb.Append("Tarara" + nieto);
            }
            else if (rel.D1 >= 5) {
              // fifth or greater
              sb.Append(textStyle.ToTitleCase(nieto) + " " + GetSpanishOrdinal(rel.D1 - 2, personIsMale, false));
            }
          }
          else if (rel.D1 == 1) {
            // our side is one gen above ego
            if (rel.D2 == 3) {
              sb.Append(abuelo);
            }
            else if (rel.D2 == 4) {
              // second Abuelo
              sb.Append("bis" + abuelo);
            }
            else if (rel.D2 == 5) {
              // third Abuelo
              sb.Append("tatar" + abuelo);
            }
            else if ((rel.D2 > 5) && (rel.D2 < 14)) {
              sb.Append(abuelo + " " + GetSpanishOrdinal(rel.D2 - 3, personIsMale, false));
            }
            else if (rel.D2 >= 14) {
              sb.Append($"{abuelo}-{rel.D2 - 3}{ordSign}");
            }
          }
          else if (rel.D2 == 1) {
            // ancestor is one gen above ego
            if (rel.D1 == 3) {
              sb.Append(nieto);
            }
            else if (rel.D1 == 4) {
              sb.Append("bis" + nieto);
            }
            else if (rel.D1 == 5) {
              sb.Append("tatara" + nieto);
            }
            else if (rel.D1 > 5) {
              sb.Append(nieto + " " + GetSpanishOrdinal(rel.D1 - 3, personIsMale, false));
            }
          }
          else if (rel.D2 - rel.D1 == 1) {
            sb.Append(GetSpanishOrdinal(rel.D1 - 1, personIsMale, false));
          }
          else if (rel.D2 - rel.D1 == 2) {
            if (rel.D1 > 1) {
              sb.Append(GetSpanishOrdinal(rel.D1 - 1, personIsMale, false));
              sb.Append(" ");
            }
            sb.Append(abuelo);
          }
          else if (rel.D2 - rel.D1 == 3) {
            if (rel.D1 > 1) {
              sb.Append(GetSpanishOrdinal(rel.D1 - 1, personIsMale, false));
              sb.Append(" ");
            }
            sb.Append("bis" + abuelo);
          }
          else if (rel.D2 - rel.D1 == 4) {
            if (rel.D1 > 1) {
              sb.Append(GetSpanishOrdinal(rel.D1 - 1, personIsMale, false));
              sb.Append(" ");
            }
            sb.Append("tatar" + abuelo);
          }
          else if (rel.D2 - rel.D1 >= 5) {
            if (rel.D1 > 1) {
              sb.Append(GetSpanishOrdinal(rel.D1 - 1, personIsMale, false));
              sb.Append(" ");
            }
            sb.Append($"{abuelo} {GetSpanishOrdinal(rel.D2 - 4, personIsMale, false)}");
          }
          else if (rel.D1 > rel.D2) {
            // our ancestor's grandchildren (twice removed, four times removed)
            sb.Append(GetSpanishOrdinal(rel.D2 - 1, personIsMale, false));
            if (rel.D1 - rel.D2 == 2) {
              sb.Append(" " + nieto);
            }
            else if (rel.D1 - rel.D2 == 3) {
              sb.Append(" bis" + nieto);
            }
            else if (rel.D1 - rel.D2 == 4) {
              sb.Append(" tatara" + nieto);
            }
            else if (rel.D1 - rel.D2 >= 5) {
              sb.Append(" " + nieto + " " + GetSpanishOrdinal(rel.D1 - rel.D2 - 2, personIsMale, false));
            }
          }
          word = sb.ToString();
        }
        else {
          // With no flag the plain number is used; the o flag adds an English ordinal suffix
          // instead.
          word = plural ? OrdinalSuffix(which) : which.ToString();
        }
        // One option fills a single placeholder in the pattern; two options fill two.
        if (options.Length == 1) {
          result.Append(string.Format(pattern, word));
        }
        else {
          translationKey = options[1];
          // Second option: S gives D1+D2; otherwise 1 gives D1-D2 and anything else D2-D1, and a
          // trailing T turns the count into a word through FormatTimes. Example: '1T' with D1 5
          // and D2 3 gives 'twice'.
          if (translationKey.StartsWith("S")) {
            word2 = (rel.D1 + rel.D2).ToString();
          }
          else {
            bool times = translationKey.EndsWith("T");
            if (times) {
              translationKey = translationKey.Substring(0, translationKey.Length - 1);
            }
            int num = translationKey == "1" ? rel.D1 - rel.D2 : rel.D2 - rel.D1;

            if (times) {
              word2 = FormatTimes(num);
            }
            else {
              word2 = num.ToString();
            }
          }
          result.Append(string.Format(pattern, word, word2));
        }
        // Spouse entries put the spouse-of word, chosen by the spouse's gender, in front of the
        // lowercased text.
        if (rel.RelKind == Kind.Spouse) {
          // we have to reverse it, and use the word
          string s = result.ToString().ToLower();
          result.Clear();
          result.Append(SR.GetForGender("XSpouseOf", male) + " ");
          result.Append(s);
        }
      }
      catch (Exception exc) {
        // Any failure while parsing or formatting ends here, and whatever text was built so far,
        // usually none, is returned.
        var dummy = exc.Message;
      }
      return result.ToString();
    }

    /// <summary>
    /// Gets the ordinal suffix.
    /// </summary>
    /// <returns>
    /// The ordinal suffix.
    /// </returns>
    /// <param name='number'>
    /// Number.
    /// </param>
    private static string OrdinalSuffix(int number)
    {
      string suffix;
      // Numbers 4 to 20 take th, which covers 11, 12 and 13; other numbers follow their last
      // digit, so 22 becomes '22nd' and 3 '3rd', and zero gives '0' with no suffix.
      if (number > 3 && number <= 20)
      {
        suffix = "th";
      }
      else if (number == 0)
      {
        suffix = "";
      }
      else
      {
        string s = number.ToString();
        s = s.Substring(s.Length - 1);
        if (s.Equals("1"))
        {
          suffix = "st";
        }
        else if (s.Equals("2"))
        {
          suffix = "nd";
        }
        else if (s.Equals("3"))
        {
          suffix = "rd";
        }
        else
        {
          suffix = "th";
        }
      }
      return $"{number}{suffix}";
    }

    /// <summary>
    /// Words for 1 and 2 and digits plus 'times' for anything else, so 0 gives '0 times'.
    /// </summary>
    private static string FormatTimes(int count) {
      if (count == 1) {
        return "once";
      }
      if (count == 2) {
        return "twice";
      }
      return $"{count} times";
    }

    /// <summary>
    /// Index 0 is the first table entry; 10 or more gives empty text and a negative number throws.
    /// The feminine form replaces the final letter with 'a', and the calls in this class pass false
    /// for capitalized.
    /// </summary>
    private static string GetSpanishOrdinal(int number, bool male, bool capitalized) {
      string[] ordinal = {"hermano", "segundo", "tercero", "cuarto", "quinto", "sexto", "séptimo", "octavo", "noveno", "décimo"};
      if (number >= ordinal.Length) {
        return "";
      }
      string result = ordinal[number];
      if (capitalized) {
        result = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(result);
      }
      if (male) {
        return result;
      }
      return result.Substring(0, result.Length - 1) + "a";
    }

    /// <summary>
    /// Gets the string for gender.
    /// </summary>
    /// <returns>
    /// The string for gender.
    /// </returns>
    /// <param name='relationship'>
    /// Relationship.
    /// </param>
    /// <param name='name'>
    /// Name.
    /// </param>
    /// <param name='male'>
    /// Male.
    /// </param>
    private static string GetStringForGender(Relationship relationship, string name, bool male)
    {
      // The text for the key and gender is checked for a language prefix first; a match goes to
      // that builder with the whole entry, and otherwise the form that also takes Line is
      // returned.
      string key = SR.GetForGender(name, male);
      if (key.StartsWith("da"))
      {
        return GetDanishRelationship(key, relationship, male, relationship.Line);
      }
      else if (key.StartsWith("nb"))
      {
        return GetBokmalRelationship(key, relationship, male, relationship.Line);
      }
      else if (key.StartsWith("sv"))
      {
        return GetSwedishRelationship(key, relationship, male, relationship.Line);
      }
      else if (key.StartsWith("fi"))
      {
        return GetFinnishRelationship(key, relationship, male, relationship.Line);
      }
      return SR.GetForGender(name, male, relationship.Line);
    }

    /// <summary>
    /// Gets the string for gender prefixed with Spouse of.
    /// </summary>
    /// <param name="relationship">Relationship</param>
    /// <param name="name">SR key</param>
    /// <param name="male">Is male?</param>
    /// <returns>String</returns>
    private static string GetSpouse(Relationship relationship, string name, bool male)
    {
      // Same prefix dispatch; the fallback puts the spouse-of word first and then the relation
      // word with the opposite gender flag, lowercased.
      string key = SR.GetForGender(name, male);
      if (key.StartsWith("da"))
      {
        return GetDanishRelationship(key, relationship, male, relationship.Line);
      }
      else if (key.StartsWith("nb"))
      {
        return GetBokmalRelationship(key, relationship, male, relationship.Line);
      }
      else if (key.StartsWith("sv"))
      {
        return GetSwedishRelationship(key, relationship, male, relationship.Line);
      }
      else if (key.StartsWith("fi"))
      {
        return GetFinnishRelationship(key, relationship, male, relationship.Line);
      }
      return SR.GetForGender("XSpouseOf", male) + " " + SR.GetForGender(name, !male).ToLower();
    }


    /// <summary>
    /// Danske relationer
    /// 
    ///    Vores forfædre er opdelt i tre grupper. De første fire generationer hedder Farmor, Farfar, Mormor og Morfar. De næste tre generationer ligger under Olde og fra den åttende generation og oppefter hedder de Tipolde og videre fra den fjortende og oppefter,
    ///    hedder de Tiptipolde
    ///
    /// Vores efterkommere hedder først Datter eller Søn og fra fjerde generation hedder
    /// det Barnebarn fra femte generation hedder det Oldebarn, sjette og syvende Olde, yngre Tipolde og Tiptipolde
    /// </summary>
    /// <returns>Description</returns>
    /// <param name="text">SR key</param>
    /// <param name="relationship">Relationship</param>
    /// <param name="male">Is male</param>
    /// <param name="line">Line</param>
    private static string GetDanishRelationship(string text, Relationship relationship, bool male, int line) {
      // children holds descendant-level stems and grand ancestor-level stems; index 4 of each is a
      // template for every deeper level.
      string[] children = {
        "barne",
        "olde",
        "tipolde",
        "tiptipolde",
        "{0}x tipolde",
      };
      string[] grand = {
        "bedste",
        "olde",
        "tipolde",
        "tiptipolde",
        "{0}x tipolde",
      };
      try {
        Database db = AppContext.DB;
        TextInfo textStyle = Thread.CurrentThread.CurrentCulture.TextInfo;
        // A relative missing from the database gives empty text.
        Person starting = db.GetPerson(relationship.IDIR);
        if (starting == null) {
          return "";
        }
        string[] array = relationship.Path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        // Gender words follow the last person on the path, which for a spouse entry is the blood
        // relative.
        bool personIsMale = db.GetPerson(int.Parse(array.Last())).Gender != Person.FEMALE;
        int relIdir = GetRelationshipTarget();
        StringBuilder sb = new StringBuilder();
        if (text == "daChild") {
          // The index is min(D1-2,4). Example: D1 3 picks the second stem in title case; D1 7
          // picks the template and fills it with 4.
          string w = children[Math.Min(relationship.D1 - 2, 4)];
          if (relationship.D1 >= 6) {
            w = string.Format(w, relationship.D1 - 3);
          }
          else {
            w = textStyle.ToTitleCase(w);
          }
          sb.Append(w);
          sb.Append("barn");
        }
        else if (text == "daParent") {
          if (relationship.D2 == 2) {
            // Line, not the path, chooses the side for grandparents, and any value other than 1
            // counts as the husband's side.
            if (line != 1) {
              sb.Append(personIsMale ? "Farfar" : "Farmor");
            }
            else {
              sb.Append(personIsMale ? "Morfar" : "Mormor");
            }
          }
          else if (relationship.D2 == 3) {
            sb.Append(personIsMale ? "Oldefar" : "Oldemor");
          }
          else if (relationship.D2 == 4) {
            sb.Append(personIsMale ? "Tipoldefar" : "Tipoldemor");
          }
          else if (relationship.D2 == 5) {
            sb.Append(personIsMale ? "Tiptipoldefar" : "Tiptipoldemor");
          }
          else if (relationship.D2 >= 6) {
            sb.Append($"{relationship.D2 - 3}x {(personIsMale ? "tipoldefar" : "Tipoldemor")}");
          }
        }
        else if (text == "daUncle") {
          if (relationship.D2 == 2) {
            // For paths that begin with the start, as those from GetAncestors and GetCousins do,
            // array[1] is the start's parent on the linking side.
            if (db.GetPerson(int.Parse(array[1])).Gender != Person.FEMALE) {
              sb.Append(personIsMale ? "Farbror" : "Faster");
            }
            else {
              sb.Append(personIsMale ? "Morbror" : "Moster");
            }
          }
          else if (relationship.D2 == 3) {
            sb.Append(personIsMale ? "Grandonkel" : "Grandtante");
          }
          else {
            string w = children[Math.Min(relationship.D2 - 3, 4)];
            if (relationship.D2 > 6) {
              w = string.Format(w, relationship.D2 - 4);
            }
            else {
              w = textStyle.ToTitleCase(w);
            }
            sb.Append(w);
            // array[Length-2] is the person just before the relative on the path, the blood link
            // one generation nearer the start.
            Person newP = db.GetPerson(int.Parse(array[array.Length - 2]));
            sb.Append(newP.Gender == Person.FEMALE ? "mors " : "fars ");
            sb.Append(personIsMale ? "bror" : "søster");
          }
        }
        else if (text == "daNephew") {
          // array[1] is the sibling of the start through whom the nephew line runs.
          Person sib = db.GetPerson(int.Parse(array[1]));
          if (relationship.D1 == 2) {
            sb.Append(personIsMale ? "Nevø" : "Niece");
          }
          else {
            sb.Append(sib.Gender == Person.FEMALE ? "Søsters " : "Brors ");
            string w = children[Math.Min(relationship.D1 - 3, 4)];
            if (relationship.D1 > 6) {
              w = string.Format(w, relationship.D1 - 4);
            }
            sb.Append(w);
            sb.Append("barn");
          }
        }
        else if (text == "daCousin") {
          // Cousin 
          if (relationship.D1 == relationship.D2) {
            if (relationship.D1 == 2) {
              sb.Append(personIsMale ? "Fætter" : "Kusine");
            }
            else if (relationship.D1 == 3) {
              sb.Append(personIsMale ? "Halvfætter" : "Halvkusine");
            }
            else if (relationship.D1 == 4) {
              sb.Append("Tipoldeforældres tipoldebarn");
            }
            else if (relationship.D1 == 5) {
              sb.Append("Tiptipoldeforældres tiptipoldebarn");
            }
            else {
              sb.Append($"{relationship.D2 - 3}x tipoldeforældres {relationship.D2 - 3}tipoldebarn");
            }
          }
          else if (relationship.D1 == 1 && relationship.D2 == 2) {
            // Uncle / Aunt
            Person par = db.GetPerson(int.Parse(array[3]));
            sb.Append(par.Gender == Person.FEMALE ? "Mor" : "Far");
            sb.Append(personIsMale ? "bror" : "syster");
          }
          else if (relationship.D1 == 2 && relationship.D2 == 3) {
            Person par = db.GetPerson(int.Parse(array[1]));
            sb.Append(par.Gender == Person.FEMALE ? "Mors " : "Fars ");
            sb.Append(personIsMale ? "fætter" : "kusine");
          }
          else if (relationship.D1 == 3 && relationship.D2 == 2) {
            Person par = db.GetPerson(int.Parse(array[3]));
            sb.Append(par.Gender == Person.FEMALE ? "Kusines " : "Fætters ");
            sb.Append(personIsMale ? "søn" : "datter");
          }
          else if (relationship.D1 < relationship.D2) {
            string w = children[Math.Min(relationship.D2 - 2, 4)];
            if (relationship.D2 >= 6) {
              w = string.Format(w, relationship.D2 - 3);
            }
            sb.Append(textStyle.ToTitleCase(w));
            sb.Append("forældres ");
            w = children[Math.Min(relationship.D1 - 2, 4)];
            if (relationship.D1 >= 6) {
              w = string.Format(w, relationship.D1 - 3);
            }
            sb.Append(w);
            sb.Append("barn");
          }
          else {
            string w = grand[Math.Min(relationship.D2 - 2, 4)];
            if (relationship.D2 >= 6) {
              w = string.Format(w, relationship.D2 - 3);
            }
            else {
              w = textStyle.ToTitleCase(w);
            }
            sb.Append(w);
            sb.Append("forældres ");
            w = grand[Math.Min(relationship.D1 - 2, 4)];
            if (relationship.D1 >= 6) {
              w = string.Format(w, relationship.D1 - 3);
            }
            sb.Append(w);
            sb.Append("barn");
          }
        }
        // Spouse and SpouseHalf entries get the genitive of the relative's text plus a spouse word
        // chosen by the spouse's own gender.
        if (relationship.RelKind == Kind.Spouse || relationship.RelKind == Kind.SpouseHalf) {
          return $"{sb.ToString()}s {(male ? "mand" : "hustru")}";
        }
        return sb.ToString();
      }
      catch (Exception) {
        // Any failure, such as an out-of-range path index or a missing person, gives empty text.
        return "";
      }
    }

    /// <summary>
    /// Gets the bokmal relationship.
    /// </summary>
    /// <returns>
    /// The bokmal relationship.
    /// </returns>
    /// <param name='text'>
    /// Text.
    /// </param>
    /// <param name='relationship'>
    /// Relationship.
    /// </param>
    /// <param name='male'>
    /// Male.
    /// </param>
    /// <param name='line'>
    /// Line.
    /// </param>
    private static string GetBokmalRelationship(string text, Relationship relationship, bool male, int line)
    {
      string[] children = {
        "barne",
        "olde",
        "tippolde",
        "tipptippolde",
        "{0}x tippolde",
      };
      // Cousin words indexed by D-2; equal distances above 10 or an index below zero throw and
      // give empty text.
      string[] cousins = {
        "Søskenbarn",
        "Tremenning",
        "Firmenning",
        "Femmenning",
        "Seksmenning",
        "Sjumenning",
        "Åttmenning",
        "Nimenning",
        "Timenning"
      };
      try
      {
        Database db = AppContext.DB;
        TextInfo textStyle = Thread.CurrentThread.CurrentCulture.TextInfo;
        Person starting = db.GetPerson(relationship.IDIR);
        if (starting == null)
        {
          return "";
        }
        string[] array = relationship.Path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        var personIsMale = !(db.GetPerson(int.Parse(array.Last())).Gender == Person.FEMALE);
        int relIdir = GetRelationshipTarget();
        StringBuilder sb = new StringBuilder();
        if (text == "nbChild")
        {
          string w = children[Math.Min(relationship.D1 - 2, 4)];
          if (relationship.D1 >= 6)
          {
            w = string.Format(w, relationship.D1 - 3);
          }
          else
          {
            w = textStyle.ToTitleCase(w);
          }
          sb.Append(w);
          sb.Append("barn");
        }
        else if (text == "nbParent")
        {
          if (relationship.D2 == 2)
          {
            if (line != 1)
            {
              sb.Append(personIsMale ? "Farfar" : "Farmor");
            }
            else
            {
              sb.Append(personIsMale ? "Morfar" : "Mormor");
            }
          }
          else if (relationship.D2 == 3)
          {
            sb.Append(personIsMale ? "Oldefar" : "Oldemor");
          }
          else if (relationship.D2 == 4)
          {
            sb.Append(personIsMale ? "Tippoldefar" : "Tippoldemor");
          }
          else if (relationship.D2 == 5)
          {
            sb.Append(personIsMale ? "Tipptippoldefar" : "Tipptippoldemor");
          }
          else if (relationship.D2 >= 6)
          {
            sb.Append($"{relationship.D2 - 3}x {(personIsMale ? "tippoldefar" : "Tippoldemor")}");
          }
        }
        else if (text == "nbUncle")
        {
          if (relationship.D2 == 2)
          {
            // Unlike the Danish builder, the first-generation uncle word here does not depend on
            // which parent links to them.
            if (personIsMale)
            {
              sb.Append("Onkel");
            }
            else
            {
              sb.Append("Tante");
            }
          }
          else if (relationship.D2 == 3)
          {
            sb.Append(personIsMale ? "Grandonkel" : "Grandtante");
          }
          else
          {
            string w = children[Math.Min(relationship.D2 - 3, 4)];
            if (relationship.D2 > 6)
            {
              w = string.Format(w, relationship.D2 - 4);
            }
            else
            {
              w = textStyle.ToTitleCase(w);
            }
            sb.Append(w);
            Person newP = db.GetPerson(int.Parse(array[array.Length - 2]));
            sb.Append(newP.Gender == Person.FEMALE ? "mors " : "fars ");
            sb.Append(personIsMale ? "bror" : "søster");
          }
        }
        else if (text == "nbNephew")
        {
          Person sib = db.GetPerson(int.Parse(array[1]));
          if (relationship.D1 == 2)
          {
            sb.Append(personIsMale ? "Nevø" : "Niese");
          }
          else
          {
            sb.Append(sib.Gender == Person.FEMALE ? "Søsters " : "Brors ");
            string w = children[Math.Min(relationship.D1 - 3, 4)];
            if (relationship.D1 > 6)
            {
              w = string.Format(w, relationship.D1 - 4);
            }
            sb.Append(w);
            sb.Append("barn");
          }
        }
        else if (text == "nbCousin")
        {
          // nnn Cousin nnn
          if (relationship.D1 == relationship.D2) {
            sb.Append(cousins[relationship.D1 - 2]);
          }
          else if (relationship.D1 == 1 && relationship.D2 == 2) {
            // Uncle / Aunt
            Person par = db.GetPerson(int.Parse(array[3]));
            sb.Append(par.Gender == Person.FEMALE ? "Mor" : "Far");
            sb.Append(personIsMale ? "bror" : "syster");
          }
          else if (relationship.D1 == 2 && relationship.D2 == 3) {
            Person par = db.GetPerson(int.Parse(array[1]));
            sb.Append(par.Gender == Person.FEMALE ? "Mors " : "Fars ");
            sb.Append("søskenbarn");
          }
          else if (relationship.D1 == 3 && relationship.D2 == 2) {
            sb.Append("Søskenbarns ");
            sb.Append(personIsMale ? "sønn" : "datter");
          }
          else if (relationship.D1 > relationship.D2) {
            // Removed cousins use the cousin word of the nearer generation plus the gap with a G
            // suffix. Example: 4,2 gives the first cousin word followed by ' 2G'.
            sb.Append($"{cousins[relationship.D2 - 2]} {relationship.D1 - relationship.D2}G");
          }
          else if (relationship.D1 < relationship.D2) {
            sb.Append($"{cousins[relationship.D1 - 2]} {relationship.D2 - relationship.D1}G");
          }
        }
        if (relationship.RelKind == Kind.Spouse || relationship.RelKind == Kind.SpouseHalf)
        {
          // Spouse entries append the genitive and a spouse word chosen by the spouse's gender.
          return $"{sb.ToString()}s {(male ? "ektemann" : "hustru")}";
        }
        return sb.ToString();
      }
      catch (Exception)
      {
        return "";
      }
    }


    /// <summary>
    /// Gets the swedish relationship.
    /// </summary>
    /// <returns>The swedish relationship.</returns>
    /// <param name="text">SR key</param>
    /// <param name="relationship">Relationship</param>
    /// <param name="male">Is male</param>
    /// <param name="line">Line</param>
    private static string GetSwedishRelationship(string text, Relationship relationship, bool male, int line) {
      // Cousin words indexed by distance; only the equal-distance branch guards against D1 above
      // 10, and the other branches throw on an out-of-range index and give empty text.
      string[] cousins = {
        "kusin",
        "tremänning",
        "fyrmänning",
        "femmänning",
        "sexmänning",
        "Sjumänning",
        "attmänning",
        "niomänning",
        "tiomänning",
      };
      try {
        Database db = AppContext.DB;
        TextInfo textStyle = Thread.CurrentThread.CurrentCulture.TextInfo;
        Person starting = db.GetPerson(relationship.IDIR);
        if (starting == null) {
          return "";
        }
        string[] array = relationship.Path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        int personGender;
        // For a spouse entry the last path id is the blood relative, whose stored path from the
        // database replaces this one, so the chains below read the relative's line.
        if (relationship.RelKind == Kind.Spouse || relationship.RelKind == Kind.SpouseHalf) {
          int rsID = int.Parse(array.Last());
          array = AppContext.DB.RelationshipDictionary[rsID].Path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
          // personGender holds a Gender value, not a bool. A spouse is assumed to have the gender
          // opposite the relative's.
          personGender = 1 ^ starting.Gender;
        }
        else {
          personGender = starting.Gender;
        }
        int relIdir = GetRelationshipTarget();
        StringBuilder sb = new StringBuilder();
        if (text == "svChild") {
          int generation = 0;
          // One word per path id, with 's ' before the third, fifth and later odd-numbered words.
          // Example: three ids give word1, word2, 's ', word3.
          foreach (string s in array) {
            Person person = db.GetPerson(int.Parse(s));
            if (sb.Length > 0 && generation % 2 == 0) {
              sb.Append("s ");
            }
            string w = (person.Gender == Person.FEMALE) ? "dotter" : "son";
            if (sb.Length == 0) {
              w = textStyle.ToTitleCase(w);
            }
            sb.Append(w);
            generation++;
          }
          text = sb.ToString();
          // Past ten words the chain is compressed: the words become single capital letters and
          // every lowercase 's' is removed.
          if (generation > 10) {
            text = text.ToLower().Replace("son", "S").Replace("dotter", "D").Replace("s", "");
          }
          sb = new StringBuilder(text);
        }
        else if (text == "svParent") {
          int generation = 0;
          foreach (string s in array) {
            // relIdir comes from GetRelationshipTarget; skipping it lets the chain start at the
            // first parent.
            if (s == relIdir.ToString()) {
              // swedish parents don't include you
              continue;
            }
            Person person = db.GetPerson(int.Parse(s));
            if (sb.Length > 0 && generation % 2 == 0) {
              sb.Append("s ");
            }
            string w = person.Gender == Person.FEMALE ? "mor" : "far";
            if (sb.Length == 0) {
              w = textStyle.ToTitleCase(w);
            }
            sb.Append(w);
            generation++;
          }
          text = sb.ToString();
          if (generation > 10) {
            text = text.ToLower().Replace("far", "F").Replace("mor", "M").Replace("s", "");
          }
          sb = new StringBuilder(text);
        }
        else if (text == "svUncle") {
          Person uncle = db.GetPerson(int.Parse(array[1]));
          // Path length gives the generation: three ids (start, parent, uncle) give the simple
          // word, four and five add one or two linking words, and longer paths use a numbered form
          // from D2-1.
          if (array.Length == 3) {
            if (uncle.Gender != Person.FEMALE) {
              sb.Append(personGender == Person.FEMALE ? "Faster" : "Farbror");
            }
            else {
              sb.Append(personGender == Person.FEMALE ? "Moster" : "Morbror");
            }
          }
          else if (array.Length == 4) {
            sb.Append(uncle.Gender != Person.FEMALE ? "Fars " : "Mors ");
            Person grandparent = db.GetPerson(int.Parse(array[2]));
            if (grandparent.Gender != Person.FEMALE) {
              sb.Append(personGender == Person.FEMALE ? "faster" : "farbror");
            }
            else {
              sb.Append(personGender == Person.FEMALE ? "moster" : "morbror");
            }
          }
          else if (array.Length == 5) {
            sb.Append(uncle.Gender != Person.FEMALE ? "Far" : "Mor");
            Person parent = db.GetPerson(int.Parse(array[2]));
            sb.Append(parent.Gender == Person.FEMALE ? "mors " : "fars ");
            parent = db.GetPerson(int.Parse(array[3]));
            if (parent.Gender != Person.FEMALE) {
              sb.Append(personGender == Person.FEMALE ? "faster" : "farbror");
            }
            else {
              sb.Append(personGender == Person.FEMALE ? "moster" : "morbror");
            }
          }
          else {
            sb.Append($"{relationship.D2 - 1}:e gen anas ");
            sb.Append(personGender == Person.FEMALE ? "syster" : "bror");
          }
        }
        else if (text == "svNephew") {
          Person sibling = db.GetPerson(int.Parse(array[1]));
          // Three ids give a single compound word, four add one word per person after the sibling,
          // and longer paths use a numbered form from D1-1.
          if (array.Length == 3) {
            if (sibling.Gender != Person.FEMALE) {
              sb.Append(personGender == Person.FEMALE ? "Brorsdotter" : "Brorson");
            }
            else {
              sb.Append(personGender == Person.FEMALE ? "Systerdotter" : "Systerson");
            }
          }
          else if (array.Length == 4) {
            sb.Append(sibling.Gender != Person.FEMALE ? "Brors " : "Systers ");
            for (int i = 2; i < array.Length; i++) {
              string s = array[i];
              Person parent = db.GetPerson(int.Parse(s));
              sb.Append(parent.Gender == Person.FEMALE ? "dotter" : "son");
            }
          }
          else {
            sb.Append(sibling.Gender != Person.FEMALE ? "Brors " : "Systers ");
            sb.Append($"{relationship.D1 - 1}:e generations barn");
          }
        }
        else if (text == "svCousin") {
          // With equal distances, a four-id path reads the parent and the aunt or uncle to build
          // the first-cousin word; other levels use the cousin table up to D1 10.
          if (relationship.D1 == relationship.D2) {
            if (array.Length == 4) {
              Person p = db.GetPerson(int.Parse(array[1]));
              Person auntOrUncle = db.GetPerson(int.Parse(array[2]));
              if (p.Gender != Person.FEMALE) {
                sb.Append(auntOrUncle.Gender == Person.FEMALE ? "Fasters " : "Farbrors ");
              }
              else {
                sb.Append(auntOrUncle.Gender == Person.FEMALE ? "Mosters " : "Morbrors ");
              }
              sb.Append(personGender == Person.FEMALE ? "dotter" : "son");
            }
            else if (relationship.D1 <= 10) {
              sb.Append(textStyle.ToTitleCase(cousins[relationship.D1 - 2]));
            }
          }
          else if (relationship.D1 == 3 && relationship.D2 == 2) {
            // special case - our second cousins
            Person parent = db.GetPerson(int.Parse(array[1]));
            Person auntOrUncle = db.GetPerson(int.Parse(array[2]));
            Person cousin = db.GetPerson(int.Parse(array[3]));
            if (parent.Gender != Person.FEMALE) {
              sb.Append(auntOrUncle.Gender == Person.FEMALE ? "Fasters " : "Farbrors ");
            }
            else {
              sb.Append(auntOrUncle.Gender == Person.FEMALE ? "Mosters " : "Morbrors ");
            }
            sb.Append(cousin.Gender == Person.FEMALE ? "dotter" : "son");
            sb.Append(personGender == Person.FEMALE ? "dotter" : "son");
          }
          else if (relationship.D1 - relationship.D2 == 1) {
            // nibling
            sb.Append($"{textStyle.ToTitleCase(cousins[relationship.D1 - 3])}s barn");
          }
          else if (relationship.D1 - relationship.D2 == 2) {
            // grandnibling
            sb.Append($"{textStyle.ToTitleCase(cousins[(relationship.D1 - 4)])}s barnbarn");
          }
          else if (relationship.D1 > relationship.D2) {
            // Grand-niblings
            sb.Append($"{textStyle.ToTitleCase(cousins[relationship.D2 - 2])}s {relationship.D1 - relationship.D2}:e generation barn");
          }
          else if (relationship.D1 == 2 && relationship.D2 == 3) {
            // our grandparent's son and us, through the older family
            Person parent = db.GetPerson(int.Parse(array[1]));
            Person gp = db.GetPerson(int.Parse(array[2]));
            Person pg = db.GetPerson(int.Parse(array[3]));
            sb.Append(parent.Gender != Person.FEMALE ? "Far" : "Mor");
            sb.Append(gp.Gender == Person.FEMALE ? "mors " : "fars ");
            sb.Append(pg.Gender == Person.FEMALE ? "syster" : "bror");
            sb.Append(personGender == Person.FEMALE ? "dotter" : "son");
          }
          else if (relationship.D2 - relationship.D1 == 1) {
            // cousin once removed - generation below us
            Person parent = db.GetPerson(int.Parse(array[1]));
            sb.Append(parent.Gender != Person.FEMALE ? "Fars " : "Mors ");
            sb.Append(cousins[relationship.D1 - 2]);
          }
          else if (relationship.D2 - relationship.D1 == 2) {
            // generation two below us
            Person parent = db.GetPerson(int.Parse(array[1]));
            Person gparent = db.GetPerson(int.Parse(array[2]));
            sb.Append(parent.Gender != Person.FEMALE ? "Far" : "Mor");
            sb.Append(gparent.Gender != Person.FEMALE ? "fars " : "mors ");
            sb.Append(cousins[relationship.D1 - 2]);
          }
          else {
            sb.Append($"{relationship.D2 - relationship.D1}:e gen anas {cousins[relationship.D1 - 2]}");
          }
        }
        // Spouse entries append the genitive and a spouse word chosen by the spouse's gender.
        if (relationship.RelKind == Kind.Spouse || relationship.RelKind == Kind.SpouseHalf) {
          return $"{sb.ToString()}s {(male ? "make" : "maka")}";
        }
        return sb.ToString();
      }
      catch (Exception) {
        return "";
      }
    }

    /// <summary>
    /// Gets the finnish relationship.
    /// </summary>
    /// <returns>
    /// The finnish relationship.
    /// </returns>
    /// <param name='text'>
    /// Text.
    /// </param>
    /// <param name='relationship'>
    /// Relationship.
    /// </param>
    /// <param name='male'>
    /// Male.
    /// </param>
    /// <param name='line'>
    /// Line.
    /// </param>
    private static string GetFinnishRelationship(string text, Relationship relationship, bool male, int line)
    {
      try
      {
        Database db = AppContext.DB;
        TextInfo textStyle = Thread.CurrentThread.CurrentCulture.TextInfo;
        Person starting = db.GetPerson(relationship.IDIR);
        if (starting == null)
        {
          return "";
        }
        string[] array = relationship.Path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        // person is the last one on the path and supplies the gender for most words below.
        Person person = db.GetPerson(int.Parse(array.Last()));
        var personIsMale = !(person.Gender == Person.FEMALE);
        int relIdir = GetRelationshipTarget();
        StringBuilder sb = new StringBuilder();
        if (text == "fiChild")
        {
          if (relationship.D1 == 2)
          {
            Person subject = db.GetPerson(int.Parse(array[1]));
            sb.Append(subject.Gender == Person.FEMALE ? "Tyttären" : "Pojan");
            sb.Append(personIsMale ? "poika" : "tytär");
          }
          else if (relationship.D1 == 3)
          {
            Person subject = db.GetPerson(int.Parse(array[1]));
            Person subject2 = db.GetPerson(int.Parse(array[2]));
            sb.Append(subject.Gender == Person.FEMALE ? "Tyttären" : "Pojan");
            sb.Append(subject2.Gender == Person.FEMALE ? "tyttären" : "pojan");
            sb.Append(personIsMale ? "poika" : "tytär");
          }
          else
          {
            // From D1 4 a generic numbered form is used instead of reading the path.
            sb.Append($"Lapsenlapsi {relationship.D1}p");
          }
        }
        else if (text == "fiParent")
        {
          if (relationship.D2 == 1)
          {
            sb.Append(personIsMale ? "Isä" : "Äiti");
          }
          else if (relationship.D2 <= 4)
          {
            // One genitive word per path person between the start and the ancestor, then the
            // ancestor's own word, title-cased as a whole. Example: D2 3 reads array[1] and
            // array[2].
            for (int gen = 1; gen < relationship.D2; gen++)
            {
              Person subject = db.GetPerson(int.Parse(array[gen]));
              sb.Append(subject.Gender == Person.FEMALE ? "äidin" : "isän");
            }
            sb.Append(personIsMale ? "isä" : "äiti");
            string s = textStyle.ToTitleCase(sb.ToString());
            sb.Clear();
            sb.Append(s);
          }
          else
          {
            // From D2 5 a numbered form from D2-1 is used.
            sb.Append($"{relationship.D2 - 1}. {(personIsMale ? "isoisä" : "isoäiti")}");
          }
        }
        else if (text == "fiUncle")
        {
          Person subject = db.GetPerson(int.Parse(array[1]));
          if (relationship.D2 == 2)
          {
            // A female relative gets one word outright; for others the gender of the linking
            // parent chooses between two words.
            if (person.Gender == Person.FEMALE)
            {
              sb.Append("Täti");
            }
            else
            {
              sb.Append(subject.Gender == Person.FEMALE ? "Eno" : "Setä");
            }
          }
          else if (relationship.D2 == 3)
          {
            sb.Append(subject.Gender == Person.FEMALE ? "Äidin " : "Isän ");
            if (person.Gender == Person.FEMALE)
            {
              sb.Append("täti");
            }
            else
            {
              Person grandparent = db.GetPerson(int.Parse(array[2]));
              sb.Append(grandparent.Gender == Person.FEMALE ? "eno" : "setä");
            }
          }
          else if (relationship.D2 == 4)
          {
            sb.Append("Isoiso");
            sb.Append(subject.Gender == Person.FEMALE ? "äidin " : "isän ");
            sb.Append(personIsMale ? "veli" : "sisko");
          }
          else
          {
            sb.Append($"{relationship.D2 - 2}. iso");
            sb.Append(subject.Gender == Person.FEMALE ? "äidin " : "isän ");
            sb.Append(personIsMale ? "veli" : "sisko");
          }
        }
        else if (text == "fiNephew")
        {
          if (relationship.D1 == 2)
          {
            sb.Append(personIsMale ? "Veljenpoika" : "Veljentytär");
          }
          else if (relationship.D1 == 3)
          {
            sb.Append(personIsMale ? "Veljenpojanpoika" : "Veljenpojantytär");
          }
          else
          {
            sb.Append($"Veljen lapsenlapsi {relationship.D1 - 1}p");
          }
        }
        else if (text == "fiCousin")
        {
          // serkku
          if (relationship.D1 == relationship.D2)
          {
            if (relationship.D1 == 2)
            {
              sb.Append("Serkku");
            }
            else if (relationship.D1 == 3)
            {
              sb.Append("Pikkuserkku");
            }
            else
            {
              sb.Append($"{relationship.D1 - 1}. serkku");
            }
          }
          else if (relationship.D1 < relationship.D2)
          {
            // Lisä aso "iso-" etuliitteen 1., 2., 3., jne. asteen sukulaisen edelle
            Person parent = db.GetPerson(int.Parse(array[1]));
            var s = parent.Gender == Person.FEMALE ? "äidin " : "isän ";
            // Each extra generation adds one prefix: with D1 2 the count is D2-3, so D2 4 gives
            // one prefix, D2 5 two, and from D2 6 a number replaces the repeats.
            if (relationship.D1 == 2)
            {
              if (relationship.D2 < 6)
              {
                for (int x = 0; x < relationship.D2 - 3; x++)
                {
                  sb.Append("iso");
                }
              }
              else
              {
                sb.Append($"{relationship.D2 - 3}. iso");
              }
              string tx = textStyle.ToTitleCase(sb.ToString());
              sb.Clear();
              sb.Append(tx);
              sb.Append(s);
              sb.Append("serkku");
            }
            else if (relationship.D1 == 3)
            {
              if (relationship.D2 < 7)
              {
                for (int x = 0; x < relationship.D2 - 4; x++)
                {
                  sb.Append("iso");
                }
              }
              else
              {
                sb.Append($"{relationship.D2 - 4}. iso");
              }
              string tx = textStyle.ToTitleCase(sb.ToString());
              sb.Clear();
              sb.Append(tx);
              sb.Append(s);
              sb.Append("pikkuserkku");
            }
            else
            {
              // Beyond D1 3 the count is the gap minus one, written out while the gap is below 4
              // and numbered from there.
              if (relationship.D2 - relationship.D1 < 4)
              {
                for (int x = 0; x < (relationship.D2 - relationship.D1) - 1; x++)
                {
                  sb.Append("iso");
                }
              }
              else
              {
                sb.Append($"{(relationship.D2 - relationship.D1) - 1}. iso");
              }
              string tx = textStyle.ToTitleCase(sb.ToString());
              sb.Clear();
              sb.Append(tx);
              sb.Append(s);
              sb.Append($"{relationship.D1 - 1}. serkku");
            }
          }
          else
          {
            // lapsenlapsi
            //     Lapsenlapsi nousee astetusta serkkupotenssiin kaksi asetta.
            //     Esimerkiksi lapsenlapsi siskon toisella asteella on Serkun lapsi, 
            //     kolmannella asteella Pikkuserkun lapsi, neljännellä isoserkun lapsi 
            //     ja kahdeksannella sukupolvella 3. ison serkun lapsi.

            if (relationship.D1 == 3 && relationship.D2 == 2)
            {
              sb.Append("Serkunpoika");
            }
            else
            {
              // D2 names the cousin level, and the gap D1-D2 names how many generations below that
              // cousin the relative is.
              if (relationship.D2 == 2)
              {
                sb.Append("Serkun ");
              }
              else if (relationship.D2 == 3)
              {
                sb.Append("Pikkuserkun ");
              }
              else
              {
                sb.Append($"{relationship.D2 - 1}. serkun ");
              }
              if ((relationship.D1 - relationship.D2) == 1)
              {
                sb.Append("lapsi");
              }
              else if ((relationship.D1 - relationship.D2) == 2)
              {
                sb.Append("lapsenlapsi");
              }
              else
              {
                sb.Append($"lapsenlapsi {(relationship.D1 - relationship.D2)}p");
              }
            }
          }
        }
        if (relationship.RelKind == Kind.Spouse || relationship.RelKind == Kind.SpouseHalf)
        {
          // Spouse entries append a spouse word chosen by the spouse's gender, separated by a
          // space.
          return $"{sb.ToString()} {(male ? "aviomies" : "vaimo")}";
        }
        return sb.ToString();
      }
      catch (Exception)
      {
        return "";
      }
    }
  }
}
