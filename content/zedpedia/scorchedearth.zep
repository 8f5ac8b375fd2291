{
Scorched Earth Protocol
Research
2
zedphoto
0
0
}
{
Gives the assault zeppelin a flamethrower.
}
