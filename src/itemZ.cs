/// <summary>
/// Sets z from local y so lower objects draw in front: the same sorting as its twin
/// mono_4_04B_ItemZForSpiderCustom, under the name the items and the hero use.
/// </summary>
public class itemZ : mono_4_04B_ItemZForSpiderCustom
{
}
