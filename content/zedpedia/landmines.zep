{
Landmines
Mercenaries
2
zedphoto
0
0
}
{
Anti-zed explosives. A mine goes off when the Zed step on it.
}
