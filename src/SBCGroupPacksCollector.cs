/*
 * Plain data types for writing SBC groups to XML: a group holds its challenges, and each challenge
 * holds its requirements as tags. The constructors that take runtime objects copy their fields
 * down to strings and integer ids. The parameterless ones let XmlSerializer create instances while
 * reading. The isEqualTo methods compare two snapshots field by field, going into the nested lists
 * in order, and return true only when every checked field and element matches.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
public class SBCGroupPacksCollector
{
    /// <summary>
    /// Serialized with the packs, but no code in these types reads or writes it.
    /// </summary>
    public IntegersCollector versions = new IntegersCollector();

    /// <summary>
    /// XmlArray names the wrapping element and XmlArrayItem names each entry, so the XML holds an
    /// SBCGroupPacks element with SBCGroupPack children.
    /// </summary>
    [XmlArray("SBCGroupPacks"), XmlArrayItem("SBCGroupPack")]
    public List<SBCGroupPack> sbcGroupPacks = new List<SBCGroupPack>();
    [System.Serializable]
    public class SBCGroupPack
    {
        public string name;
        public int sbcGroupsClassIndex;
        public string spriteName;
        public string description;

        [XmlArray("SBCPacks"), XmlArrayItem("SBCPack")]
        public List<SBCPack> sbcPacks;
        [System.Serializable]
        public class SBCPack
        {
            public string name;
            public string spriteName;
            public string description;
            public string squadName;
            /// <summary>
            /// Only the formation's Id is kept, not the formation itself.
            /// </summary>
            public int formationId;

            [XmlArray("RequirementTags"), XmlArrayItem("RequirementTag")]
            public List<RequirementTag> requirementTags;
            [System.Serializable]
            public class RequirementTag
            {
                /// <summary>
                /// Id of the challenge that owns the requirement, so identical requirements on
                /// different challenges compare unequal.
                /// </summary>
                public int sbcId;
                public int parameterTypeId;
                public int comparisonTypeId;
                public int parameterId;
                public int comparisonQuantity;

                public RequirementTag() { }
                public RequirementTag(SquadBuildingChallenge.Requirement requirement)
                {
                    sbcId = requirement.SBC.Id;
                    // ParameterType and ComparisonType are stored through an int cast.
                    parameterTypeId = (int)requirement.ParameterType;
                    comparisonTypeId = (int)requirement.ComparisonType;
                    parameterId = requirement.ParameterId;
                    comparisonQuantity = requirement.ComparisonQuantity;
                }
                public bool isEqualTo(RequirementTag cmp)
                {
                    // All five integers must match for the tags to be equal.
                    if (sbcId == cmp.sbcId &&
                        parameterTypeId == cmp.parameterTypeId &&
                        comparisonTypeId == cmp.comparisonTypeId &&
                        parameterId == cmp.parameterId &&
                        comparisonQuantity == cmp.comparisonQuantity)
                    {
                        return true;
                    }
                    return false;
                }
            }

            public bool isRepeatable;
            public int creditsReward;
            public int futCardRewardId;
            [XmlArray("PacksRewardIds"), XmlArrayItem("PacksRewardId")]
            public List<int> packsRewardIds;
            public int id;

            /// <summary>
            /// XmlSerializer needs this public parameterless constructor to create instances while
            /// reading.
            /// </summary>
            public SBCPack() { }
            public SBCPack(SquadBuildingChallenge sbc)
            {
                name = sbc.Name;
                spriteName = sbc.SpriteName;
                description = sbc.Description;
                squadName = sbc.Squad.Name;
                formationId = sbc.Squad.Formation.Id;

                requirementTags = new List<RequirementTag>();
                foreach (var requirement in sbc.Requirements)
                {
                    requirementTags.Add(new RequirementTag(requirement));
                }

                isRepeatable = sbc.IsRepeatable;
                creditsReward = sbc.CreditsReward;
                if (sbc.FUTCardReward != null)
                {
                    futCardRewardId = sbc.FUTCardReward.id;
                }
                else
                {
                    // -1 marks a challenge with no card reward.
                    futCardRewardId = -1;
                }
                packsRewardIds = new List<int>();
                foreach (var pack in sbc.PacksReward)
                {
                    packsRewardIds.Add(pack.Id);
                }
                id = sbc.Id;
            }
            /// <summary>
            /// Order matters: the same tags or pack ids in another order make the packs unequal.
            /// The list checks run first and return false early, and then every scalar field must
            /// match.
            /// </summary>
            public bool isEqualTo(SBCPack cmp)
            {
                if (requirementTags.Count != cmp.requirementTags.Count)
                {
                    return false;
                }
                for (int i = 0; i < requirementTags.Count; i++)
                {
                    if (!requirementTags[i].isEqualTo(cmp.requirementTags[i]))
                    {
                        return false;
                    }
                }

                if (packsRewardIds.Count != cmp.packsRewardIds.Count)
                {
                    return false;
                }
                for (int i = 0; i < packsRewardIds.Count; i++)
                {
                    if (packsRewardIds[i] != cmp.packsRewardIds[i])
                    {
                        return false;
                    }
                }

                // String fields use ==, which compares content in C#, so separately read strings
                // with the same text are equal.
                if (name == cmp.name &&
                    spriteName == cmp.spriteName &&
                    description == cmp.description &&
                    squadName == cmp.squadName &&
                    formationId == cmp.formationId &&
                    isRepeatable == cmp.isRepeatable &&
                    creditsReward == cmp.creditsReward &&
                    futCardRewardId == cmp.futCardRewardId &&
                    id == cmp.id)
                {
                    return true;
                }
                return false;
            }
        }

        public int creditsReward;
        public int futCardRewardId;
        [XmlArray("PacksRewardIds"), XmlArrayItem("PacksRewardId")]
        public List<int> packsRewardIds;
        public int id;
        /// <summary>
        /// Defaults to 1 and is neither set by the copying constructor nor compared in isEqualTo,
        /// so two groups that differ only in version count as equal.
        /// </summary>
        public int version = 1;

        public SBCGroupPack() { }
        public SBCGroupPack(SquadBuildingChallengesGroup sbcGroup)
        {
            name = sbcGroup.Name;
            sbcGroupsClassIndex = sbcGroup.SBCGroupsClassIndex;
            spriteName = sbcGroup.SpriteName;
            description = sbcGroup.Description;

            sbcPacks = new List<SBCPack>();
            foreach (var sbc in sbcGroup.SquadBuildingChallenges)
            {
                sbcPacks.Add(new SBCPack(sbc));
            }

            creditsReward = sbcGroup.CreditsReward;
            if (sbcGroup.FUTCardReward != null)
            {
                futCardRewardId = sbcGroup.FUTCardReward.id;
            }
            else
            {
                futCardRewardId = -1;
            }
            packsRewardIds = new List<int>();
            foreach (var pack in sbcGroup.PacksReward)
            {
                packsRewardIds.Add(pack.Id);
            }
            id = sbcGroup.Id;
        }
        /// <summary>
        /// Compares each challenge pack in order through SBCPack.isEqualTo, then the group's own
        /// reward ids and scalar fields.
        /// </summary>
        public bool isEqualTo(SBCGroupPack cmp)
        {
            if (sbcPacks.Count != cmp.sbcPacks.Count)
            {
                return false;
            }
            for (int i = 0; i < sbcPacks.Count; i++)
            {
                if (!sbcPacks[i].isEqualTo(cmp.sbcPacks[i]))
                {
                    return false;
                }
            }
            
            if (packsRewardIds.Count != cmp.packsRewardIds.Count)
            {
                return false;
            }
            for (int i = 0; i < packsRewardIds.Count; i++)
            {
                if (packsRewardIds[i] != cmp.packsRewardIds[i])
                {
                    return false;
                }
            }

            if (name == cmp.name &&
                sbcGroupsClassIndex == cmp.sbcGroupsClassIndex &&
                spriteName == cmp.spriteName &&
                description == cmp.description &&
                creditsReward == cmp.creditsReward &&
                futCardRewardId == cmp.futCardRewardId &&
                id == cmp.id)
            {
                return true;
            }
            return false;
        }
    }
}
