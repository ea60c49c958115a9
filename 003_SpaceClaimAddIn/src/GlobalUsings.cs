// The bare name Addin in the add-in's classes is the running add-in, SpaceClaimAddIn.Addin.
global using static SpaceClaimAddIn.SpaceClaimAddIn;
