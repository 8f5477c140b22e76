namespace ETModel
{
    /// <summary>
    /// Whether a pooled effect's materials were checked: Unknown until SkillVfxMaterialService
    /// runs, then Validated, or NeedsRepair when a slot is still not renderable.
    /// </summary>
    public enum ShaderValidationState
    {
        Unknown = 0,
        Validated = 1,
        NeedsRepair = 2,
    }
}
