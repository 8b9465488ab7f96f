namespace ElteNix.Models
{
    // The MetadataType classes the entities name; they carry no attributes yet.
    public class eventCatMetadata { }
    public class eventSignUpMetadata { }
    public class userContactMeta { }
    public class UserEventPrefMetadata { }
    public class userRoleMetadata { }
    public class VCLMetadata { }
    public class VCLMembersMetadata { }
}
