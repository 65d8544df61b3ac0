/*
 * Bundles one couple, both sets of parents and their children as plain settable properties with no
 * logic of its own; every property stays null until assigned.
 */
using System.Collections.Generic;


namespace Families
{
    public class FamilyGroup

    {

        public Families.Data.Person Husband { get; set; }

        public Families.Data.Person Wife { get; set; }

        public Families.Data.Person HusbandsFather { get; set; }

        public Families.Data.Person HusbandsMother { get; set; }

        public Families.Data.Person WifesFather { get; set; }

        public Families.Data.Person WifesMother { get; set; }

        public List<Families.Data.Person> Children { get; set; }

        /// <summary>
        /// Children and ChildList both describe the children, as Person and Child records; nothing
        /// here keeps the two lists in step.
        /// </summary>
        public List<Families.Data.Child> ChildList { get; set; }

        public Families.Data.Couple Marriage { get; set; }

    }

}
